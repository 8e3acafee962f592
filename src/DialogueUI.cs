/*
 * Shows the dialogue screen and turns its clicks into events. DialogueController subscribes to
 * those events, then calls back the show and hide methods here to drive the screen. Each line is
 * typed out one character at a time by a coroutine that wraps on word boundaries. The answer
 * buttons slide in with DOTween. Answer buttons report their configured number, and that number
 * becomes the answer index.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reports its serialized buttonNumber when clicked. That number must equal the button's position,
/// because the controller uses it to index the block's Answers list. The sprite switches to the
/// highlight sprite while the pointer is over the button.
/// </summary>
public class AnswerButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private int buttonNumber;
    [SerializeField] private Image image;
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Sprite highlightSprite;

    public System.Action<int> OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick?.Invoke(buttonNumber);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        image.sprite = highlightSprite;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        image.sprite = defaultSprite;
    }
}

public class DialogueUI : MonoBehaviour
{
    [Header("Dialogue settings")]
    [SerializeField] private float textTypingSpeed = 0.01f;
    [SerializeField] private int maxCharsPerLine = 40;

    [Header("UI settings")]
    [SerializeField] private Image characterImage;
    [SerializeField] private Animator characterAnimator;
    [SerializeField] private GameObject dialoguePanel;
    [SerializeField] private TextMeshProUGUI characterNameTextArea;
    [SerializeField] private TextMeshProUGUI dialogueLineTextArea;

    [Header("Buttons settings")]
    [SerializeField] private GameObject buttonsParent;
    /// <summary>
    /// buttons and buttonsTMP are paired by index, and buttonsTMP needs at least as many entries as
    /// the largest answer list.
    /// </summary>
    [SerializeField] private List<AnswerButton> buttons;
    [SerializeField] private List<TextMeshProUGUI> buttonsTMP;
    [SerializeField] private CloseButton closeButton;

    [SerializeField] private RectTransform topButtons;
    [SerializeField] private RectTransform lowerButtons;

    [SerializeField] private Vector2 topBtnHiddenPosition;
    [SerializeField] private Vector2 topBtnVisiblePosition;

    [SerializeField] private Vector2 lowerBtnHiddenPosition;
    [SerializeField] private Vector2 lowerBtnVisiblePosition;

    [Header("Interrogation Button")]
    [SerializeField] private Image interrogationButton;
    [SerializeField] private Sprite spriteInterrogationClosed;
    [SerializeField] private Sprite spriteInterrogationOpened;

    private Coroutine typeTextCoroutine;


    public System.Action OnNextDialogueLineRequested;
    public System.Action<int> OnAnswerButtonClicked;
    public System.Action OnClosingButtonClicked;
    public System.Action OnAskAboutClueButtonClicked;
    public System.Action OnAskAboutSuspectButtonClicked;
    public System.Action OnInterrogationButtonClicked;

    /// <summary>
    /// HideUI deactivates this object, so these subscriptions exist only while the dialogue is
    /// shown.
    /// </summary>
    private void OnEnable()
    {
        closeButton.OnClick += OnClosingButtonClick;
        foreach (var button in buttons)
        {
            button.OnClick += OnAnswerButtonClick;
        }
    }

    private void OnDisable()
    {
        closeButton.OnClick -= OnClosingButtonClick;
        foreach (var button in buttons)
        {
            button.OnClick -= OnAnswerButtonClick;
        }
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
        ResetAll();
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void OnDialogueAreaClicked()
    {
        OnNextDialogueLineRequested?.Invoke();
    }

    /// <summary>
    /// Stops any line still being typed, so a click in the middle of typing replaces it with the
    /// next line instead of finishing it.
    /// </summary>
    public void ShowNextLine(Sprite charSprite, string charName, string text)
    {
        if (typeTextCoroutine != null)
        {
            StopCoroutine(typeTextCoroutine);
        }

        SetTalkingCharacterSprite(charSprite);
        characterNameTextArea.text = charName;
        typeTextCoroutine = StartCoroutine(TypeText(text));
    }

    /// <summary>
    /// Appends one character per textTypingSpeed seconds and adds a space after every word.
    /// Wrapping happens only between words, so a word longer than maxCharsPerLine is never split.
    /// </summary>
    private IEnumerator TypeText(string text)
    {
        string currentText = "";

        string[] words = text.Split(' ');

        foreach (var word in words)
        {
            // Length of the current line plus the next word. With no newline yet, LastIndexOf
            // returns -1: for 36 characters typed, 36 + 1 + 5 = 42 > 40, so a newline is added
            // before a five-letter word.
            if (currentText.Length - currentText.LastIndexOf("\n") + word.Length > maxCharsPerLine)
                currentText += "\n";

            string wordWithSpace = word + " ";

            for (int i = 0; i < wordWithSpace.Length; i++)
            {
                char letter = wordWithSpace[i];
                currentText += letter;
                dialogueLineTextArea.text = currentText;
                yield return new WaitForSeconds(textTypingSpeed);
            }
        }
    }

    /// <summary>
    /// Both button rows snap back to their hidden positions and tween to visible over 0.4 s.
    /// Ease.OutBack overshoots slightly before settling, and the animation replays on every call.
    /// </summary>
    public void ShowButtons()
    {
        buttonsParent.SetActive(true);

        topButtons.anchoredPosition = topBtnHiddenPosition;
        topButtons.DOAnchorPos(topBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);

        lowerButtons.anchoredPosition = lowerBtnHiddenPosition;
        lowerButtons.DOAnchorPos(lowerBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);
    }

    public void HideButtons()
    {
        buttonsParent.SetActive(false);
    }
    public void ShowDialoguePanel()
    {
        dialoguePanel.SetActive(true);
    }

    public void HideDialoguePanel()
    {
        dialoguePanel.SetActive(false);
    }

    /// <summary>
    /// With four buttons and two answers, buttons 0 and 1 are active and the rest are hidden. Only
    /// the texts of active buttons are set.
    /// </summary>
    public void SetButtonsText(List<Answer> answers)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.SetActive(i < answers.Count);
        }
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
        characterImage.sprite = sprite;
        characterImage.preserveAspect = true;
    }

    public void SetInterrogationButtonImage(bool isAvailable)
    {
        if (isAvailable)
        {
            interrogationButton.sprite = spriteInterrogationOpened;
        }
        else
        {
            interrogationButton.sprite = spriteInterrogationClosed;
        }
    }

    /// <summary>
    /// Called by ShowUI, so a new conversation never shows the previous portrait, name or text.
    /// </summary>
    private void ResetAll()
    {
        characterImage.sprite = null;

        foreach (var buttonsText in buttonsTMP)
        {
            buttonsText.text = "";
        }

        characterNameTextArea.text = "";
        dialogueLineTextArea.text = "";
    }

    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }

    public void OnAskAboutClueButtonClick()
    {
        OnAskAboutClueButtonClicked?.Invoke();
    }

    public void OnAskAboutSuspectButtonClick()
    {
        OnAskAboutSuspectButtonClicked?.Invoke();
    }

    public void OnInterrogationButtonClick()
    {
        OnInterrogationButtonClicked?.Invoke();
    }

}
