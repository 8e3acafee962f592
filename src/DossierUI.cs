/*
 * Suspect dossier page: fills a grid of suspect portraits from DossierController and shows the
 * selected suspect's details. When nothing is selected, each field falls back to a fixed label
 * prefix. Right-clicks on the field text buttons are forwarded through OnTextButtonClicked, and
 * each button carries the dossier field it stands for. Enabling or disabling the page also hides
 * the contradiction popup owned by VarianceController, so a popup from an earlier visit never
 * stays on screen.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DossierUI : PageUI<SuspectEntry, DossierCellUI>
{
    [Header("Selected Suspect Info")]
    [SerializeField]
    private Image selectedSuspectImage;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectName;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectAge;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectOccupation;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectLikePizza;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectDislikePizza;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectAllergy;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectHobbies;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectCharacteristic;
    [SerializeField]
    private TextMeshProUGUI selectedSuspectTestimony;
    [SerializeField]
    private GameObject selectedSuspectInterrogationImage;
    [Header("Text Buttons")] 
    [SerializeField]
    private List<TextButton> textButtons;
    
    private DossierController DossierController => GameScene.Instance.DossierController;
    private VarianceController VarianceController => GameScene.Instance.VarianceController;
    /// <summary>
    /// Raised with the right-clicked button, whose FieldType tells which dossier field was clicked.
    /// </summary>
    public Action<TextButton> OnTextButtonClicked;
    
    /// <summary>
    /// Label prefixes shown by ResetDescription when no suspect is selected; SetDescription
    /// replaces each whole text with the suspect's value and does not add these prefixes.
    /// </summary>
    private const string namePrefix = "Имя: "; 
    private const string agePrefix = "Возраст: "; 
    private const string occupationPrefix = "Род деятельности: "; 
    private const string likePizzaPrefix = "Любимая пицца: "; 
    private const string dislikePizzaPrefix = "Нелюбимая пицца: "; 
    private const string allergyPrefix = "Аллергия: "; 
    private const string hobbiesPrefix = "Увлечения: "; 

    protected override void OnEnable()
    {
        VarianceController.HidePopupFindVariance();

        foreach (DossierCellUI item in uiCells)
        {
            item.OnCellSelected += HandleCellSelection;
        }

        foreach (var textButton in textButtons)
        {
            textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        }

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // Hiding the popup also puts the controller's select mode back to Default before the page
        // goes inactive.
        HideSelectCellPopup();
        VarianceController.HidePopupFindVariance();
        
        foreach (DossierCellUI item in uiCells)
        {
            item.OnCellSelected -= HandleCellSelection;
        }

        foreach (var textButton in textButtons)
        {
            textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        }
        
        base.OnDisable();
    }

    public override void UpdateOneCellByEntry(SuspectEntry entry)
    {
        if (entry.Position >= uiCells.Count || entry.Position < 0) return;

        SuspectInfo suspect = DossierController.GetSuspectInfo(entry);
        // Unlike the clues page there is no quantity check here: any suspect with a sprite is
        // drawn, and one without a sprite is cleared.
        if (suspect.Sprite != null)
        {
            uiCells[entry.Position].SetData(suspect.Sprite);
            return;
        }
        uiCells[entry.Position].ResetData();
    }

    public override void UpdateOneCellByPos(int position)
    {
        if (position >= uiCells.Count || position < 0)
        {
            return;
        }
        // A null entry means the slot has no suspect, so its cell is cleared.
        SuspectEntry entry = DossierController.GetEntryAtPos(position);
        if (entry == null)
        {
            uiCells[position].ResetData();
            return;
        }
        UpdateOneCellByEntry(entry);
    }

    public override void ResetDescription()
    {
        selectedSuspectImage.sprite = null;
        selectedSuspectName.text = namePrefix;
        selectedSuspectAge.text = agePrefix;
        selectedSuspectOccupation.text = occupationPrefix;
        selectedSuspectLikePizza.text = likePizzaPrefix;
        selectedSuspectDislikePizza.text = dislikePizzaPrefix;
        selectedSuspectAllergy.text = allergyPrefix;
        // Hobbies, characteristic and testimony have no prefix, so they are blanked, and the
        // interrogation marker stays hidden until a suspect is selected.
        selectedSuspectHobbies.text = "";
        selectedSuspectCharacteristic.text = "";
        selectedSuspectTestimony.text = "";
        selectedSuspectInterrogationImage.SetActive(false);
    }

    public void SetDescription(SuspectInfo suspect)
    {
        selectedSuspectImage.sprite = suspect.Sprite;
        selectedSuspectImage.preserveAspect = true;
        selectedSuspectName.text = suspect.Name;
        selectedSuspectAge.text = suspect.Age;
        selectedSuspectOccupation.text = suspect.Occupation;
        selectedSuspectLikePizza.text = suspect.LikePizza;
        selectedSuspectDislikePizza.text = suspect.DislikePizza;
        selectedSuspectAllergy.text = suspect.Allergy;
        selectedSuspectHobbies.text = suspect.Hobbies;
        selectedSuspectCharacteristic.text = suspect.Characteristic;
        selectedSuspectTestimony.text = suspect.Testimony;
        // The interrogation marker is shown only while the suspect reports an interrogation as
        // available.
        selectedSuspectInterrogationImage.SetActive(suspect.IsInterrogationAvailable);
    }

    private void HandleTextRightClickSelection(TextButton textButton)
    {
        OnTextButtonClicked?.Invoke(textButton);
    }

    public override void HideSelectCellPopup()
    {
        DossierController.SelectMode = SuspectSelectMode.Default;
        popupSelectButtonUI.Hide();
    }

}
