/*
 * Interrogation screen that types dialogue text, shows answer buttons and lists protocol entries
 * with a select popup, raising events for each click. isButtonsVisible remembers whether answers
 * or the dialogue panel were showing, so closing the protocol restores the same view.
 * protocolEntries mirrors the controller's protocol list by index, and selectedEntryIndex points
 * into it, -1 meaning no selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InterrogationUI : MonoBehaviour
{
    [Header("UI settings")]
    [SerializeField] private Image characterImage;
    [SerializeField] private GameObject dialoguePanel;
    [SerializeField] private TextMeshProUGUI characterNameTextArea;
    [SerializeField] private TextMeshProUGUI dialogueLineTextArea;

    [Header("Dialogue settings")] 
    [SerializeField] private float textTypingSpeed = 0.01f;
    /// <summary>
    /// Wrap limit for TypeText; counts include each word's trailing space.
    /// </summary>
    [SerializeField] private int maxCharsPerLine = 40;

    [Header("Buttons")] 
    [SerializeField] private GameObject buttonsParent;
    [SerializeField] private List<Button> buttons;
    [SerializeField] private List<TextMeshProUGUI> buttonsTMP;

    [SerializeField] private RectTransform topButtons;
    [SerializeField] private RectTransform lowerButtons;

    [SerializeField] private Vector2 topBtnHiddenPosition;
    [SerializeField] private Vector2 topBtnVisiblePosition;

    [SerializeField] private Vector2 lowerBtnHiddenPosition;
    [SerializeField] private Vector2 lowerBtnVisiblePosition;

    [SerializeField] private GameObject chargeButton;

    [Header("Protocol")] 
    [SerializeField] private GameObject protocolUI;
    [SerializeField] private RectTransform contentPanel;
    [SerializeField] private CloseButton closeButton;
    [SerializeField] private ProtocolEntryUI entryPrefab;
    [SerializeField] private PopupSelectEntryUI popupSelectEntryUI;
    private List<ProtocolEntryUI> protocolEntries = new List<ProtocolEntryUI>();

    private Coroutine typeTextCoroutine;
    private bool isButtonsVisible = false;
    private int currentButtonsNumber;
    private int selectedEntryIndex;

    public Action OnNextDialogueLineRequested;
    public Action<int> OnAnswerButtonClicked;
    public Action OnClosingButtonClicked;
    public Action OnInventoryOpenRequested;
    public Action OnProtocolOpenRequested;
    public Action<int> OnPopupSelectEntryClicked;

    /// <summary>
    /// Popup and close events are bound only while active; HideUI deactivates the object, so they
    /// stop until ShowUI.
    /// </summary>
    protected virtual void OnEnable()
    {
        popupSelectEntryUI.OnButtonClicked += HandleSelectEntryClick;
        closeButton.OnClick += OnClosingButtonClick;
    }

    protected virtual void OnDisable()
    {
        popupSelectEntryUI.OnButtonClicked -= HandleSelectEntryClick;
        closeButton.OnClick -= OnClosingButtonClick;
    }

    public void ShowUI()
    {
        // Reset before activation; HideProtocol then restores the dialogue panel or buttons by
        // isButtonsVisible.
        selectedEntryIndex = -1;
        gameObject.SetActive(true);
        HideProtocol();
    }

    public void HideUI()
    {
        ResetAll();
        gameObject.SetActive(false);
    }

    public void OnDialogueAreaClicked()
    {
        // Each click asks for the next line, even while the current one is still typing.
        OnNextDialogueLineRequested?.Invoke();
    }

    public void ShowNextLine(Sprite charSprite, string charName, string text)
    {
        if (typeTextCoroutine != null)
        {
            // Stops the previous typing so two lines never write into the text area at once.
            StopCoroutine(typeTextCoroutine);
        }

        SetTalkingCharacterSprite(charSprite);
        characterNameTextArea.text = charName;
        typeTextCoroutine = StartCoroutine(TypeText(text));
    }

    private IEnumerator TypeText(string text)
    {
        string currentText = "";

        string[] splitByWords = text.Split(' ');

        foreach (var word in splitByWords)
        {
            // LastIndexOf gives -1 with no newline, so this is the line's length plus one; e.g.
            // with limit 40, a 35-character line and a 5-letter word give 41, so the word starts a
            // new line.
            if (currentText.Length - currentText.LastIndexOf("\n") + word.Length > maxCharsPerLine)
            {
                currentText += "\n";
            }

            string fullWord = word + " ";

            for (int i = 0; i < fullWord.Length; i++)
            {
                currentText += fullWord[i];
                dialogueLineTextArea.text = currentText;
                yield return new WaitForSeconds(textTypingSpeed);
            }
        }
    }

    public void ShowButtons()
    {
        isButtonsVisible = true;
        buttonsParent.SetActive(true);

        for (int i = 0; i < buttons.Count; i++)
        {
            // Only the first currentButtonsNumber buttons show, so SetNumberButtons must run
            // first.
            if (i < currentButtonsNumber)
            {
                buttons[i].gameObject.SetActive(true);
            }            
            else
            {
                buttons[i].gameObject.SetActive(false);
            }            
        }

        // Snaps to the hidden spot, then tweens in over 0.4 s, so the slide replays each time.
        lowerButtons.anchoredPosition = lowerBtnHiddenPosition;
        lowerButtons.DOAnchorPos(lowerBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);
    }

    public void SetNumberButtons(int numberAnswers)
    {
        currentButtonsNumber = numberAnswers;
    }

    public void HideButtons()
    {
        foreach (var button in buttons)
        {
            button.gameObject.SetActive(false);
        }

        buttonsParent.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        isButtonsVisible = false;
        dialoguePanel.SetActive(true);
    }

    public void HideDialoguePanel()
    {
        dialoguePanel.SetActive(false);
    }

    /// <summary>
    /// Expects at least as many text fields as answers.
    /// </summary>
    public void SetButtonsText(List<InterrogationAnswer> answers)
    {
        for (int i = 0; i < answers.Count; i++)
        {
            buttonsTMP[i].text = answers[i].Text;
        }
    }

    public void OnAnswerButtonClick(int numberButton)
    {
        OnAnswerButtonClicked?.Invoke(numberButton);
    }

    public void SetTalkingCharacterSprite(Sprite sprite)
    {
        ShowCharacterImage();
        characterImage.sprite = sprite;
        characterImage.preserveAspect = true;
    }

    private void ResetAll()
    {
        characterImage.sprite = null;

        foreach (var buttonText in buttonsTMP)
        {
            buttonText.text = "";
        }

        characterNameTextArea.text = "";
        dialogueLineTextArea.text = "";

        ClearProtocol();
    }

    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }

    public void ShowCharacterImage()
    {
        characterImage.gameObject.SetActive(true);
    }

    public void HideCharacterImage()
    {
        characterImage.gameObject.SetActive(false);
    }

    public void OnInventoryOpenRequest()
    {
        OnInventoryOpenRequested?.Invoke();
    }

    public void OnProtocolOpenRequest()
    {
        OnProtocolOpenRequested?.Invoke();
    }

    /// <summary>
    /// Entries are appended, so ClearProtocol must run first to keep indexes matching
    /// protocolLines.
    /// </summary>
    public void ShowProtocol(List<ProtocolEntry> protocolLines)
    {
        HideCharacterImage();

        if (isButtonsVisible)
        {
            HideButtons();
        }
        else
        {
            HideDialoguePanel();
        }

        protocolUI.SetActive(true);

        for (int i = 0; i < protocolLines.Count; i++)
        {
            ProtocolEntryUI protocolEntryUI = Instantiate(entryPrefab, contentPanel);
            protocolEntryUI.OnRightMouseBtnClicked += ShowSelectEntryPopup;

            var text = protocolLines[i].CharacterName + ": " + protocolLines[i].Text;
            protocolEntryUI.SetData(protocolLines[i].CharacterName, text, i);

            // Found lies show bold, and their IsLieFound flag makes them ignore clicks.
            if (protocolLines[i].IsLieFound)
            {
                protocolEntryUI.IsLieFound = true;
                protocolEntryUI.SetFontBold();
            }

            protocolEntries.Add(protocolEntryUI);
        }
    }

    public void HideProtocol()
    {
        HideSelectEntryPopup();
        protocolUI.SetActive(false);
        ShowCharacterImage();

        if (isButtonsVisible)
        {
            ShowButtons();
        }
        else
        {
            ShowDialoguePanel();
        }
    }

    public void ClearProtocol()
    {
        // Set to -1 before HideSelectEntryPopup so it does not index the list cleared below.
        selectedEntryIndex = -1;
        foreach (var entry in protocolEntries)
        {
            entry.OnRightMouseBtnClicked -= ShowSelectEntryPopup;
        }

        protocolEntries.Clear();
        HideSelectEntryPopup();

        // Destroy takes effect at frame end; the list is already empty, so old entries are
        // unreachable.
        foreach (Transform child in contentPanel)
        {
            Destroy(child.gameObject);
        }
    }

    public void UpdateProtocolLine(ProtocolEntry protocolEntry)
    {
        // Looked up by the controller's Index, relying on both lists having the same order.
        var entryInUI = protocolEntries[protocolEntry.Index];
        entryInUI.SetText(protocolEntry.Text);
        entryInUI.IsLieFound = true;
        entryInUI.SetFontBold();
    }

    private void ShowSelectEntryPopup(ProtocolEntryUI entryUI)
    {
        // Rows with the fixed player name can't be picked, and re-clicking the selected row does
        // nothing.
        if (entryUI.CharacterName == "Дэн" || selectedEntryIndex == entryUI.Index)
        {
            return;
        }

        // Unhighlights the previous pick when its index is still in range.
        if (selectedEntryIndex > -1 && selectedEntryIndex < protocolEntries.Count)
        {
            protocolEntries[selectedEntryIndex].SetHighlight(false);
        }

        entryUI.SetHighlight(true);
        selectedEntryIndex = entryUI.Index;

        var rect = entryUI.GetComponent<RectTransform>();
        popupSelectEntryUI.Show(rect);
    }

    /// <summary>
    /// true shows both the charge and close buttons; false hides both.
    /// </summary>
    public void ToggleEndInterrogationBlock(bool value)
    {
        chargeButton.SetActive(value);
        closeButton.gameObject.SetActive(value);
    }

    public void HideSelectEntryPopup()
    {
        popupSelectEntryUI.Hide();

        if (selectedEntryIndex != -1)
        {
            protocolEntries[selectedEntryIndex].SetHighlight(false);
        }

        selectedEntryIndex = -1;
    }

    private void HandleSelectEntryClick()
    {
        // Sends the selected index, -1 if nothing is selected.
        OnPopupSelectEntryClicked?.Invoke(selectedEntryIndex);
    }
}
