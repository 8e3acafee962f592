/*
 * Manages the dossier page of suspects on the same PageController grid as clues. Suspects are
 * appended to Game.Instance.GameState.DossierData. Their field texts are looked up in
 * Game.Instance.DossierDataFile rows split on ';'. Selecting a cell shows a SuspectInfo built from
 * the entry. A text button click passes the suspect and the field to VarianceController, and
 * SelectMode decides whether the select popup appears and what it does.
 */
using System.Collections.Generic;
using UnityEngine;

public class DossierController : PageController<SuspectEntry, DossierCellUI, DossierUI>
{
    private DossierFieldType selectedFieldType;
    public SuspectSelectMode SelectMode { get; set; }
    protected override List<SuspectEntry> Data => Game.Instance.GameState.DossierData;
    private VarianceController VarianceController => GameScene.Instance.VarianceController;
    protected override void PrepareUI()
    {
        UI.InitializePageUI(gridSize);
        UI.OnCellSelected += HandleCellSelection;
        UI.OnTextButtonClicked += HandleTextRightClickSelection;
        UI.OnPopupSelectButtonClicked += HandleSelectSuspectButtonClick;
    }

    protected override void CleanupUI()
    {
        UI.OnCellSelected -= HandleCellSelection;
        UI.OnTextButtonClicked -= HandleTextRightClickSelection;
        UI.OnPopupSelectButtonClicked -= HandleSelectSuspectButtonClick;
    }

    protected override void SetDescription(SuspectEntry entry)
    {
        SuspectInfo info = GetSuspectInfo(entry);
        UI.SetDescription(info);
    }

    protected override void HandleCellSelection(int cellPos)
    {
        SuspectEntry suspectEntry = GetEntryAtPos(cellPos);
        if (suspectEntry != null)
        {
            SuspectInfo info = GetSuspectInfo(suspectEntry);
            UI.SetDescription(info);
            SelectedEntry = suspectEntry;
            TryShowPopupSelectSuspect(cellPos);
        }
        else
        {
            UI.ResetDescription();
        }
    }

    /// <summary>
    /// Only a field that already has content can be challenged. For the five listed field types the
    /// check is Status not Empty; any other type, or having no selected suspect, does nothing. The
    /// popup is placed at the button's transform position.
    /// </summary>
    private void HandleTextRightClickSelection(TextButton textButton)
    {
        if (SelectedEntry == null)
        {
            return;
        }
        bool isNotEmpty = textButton.FieldType switch
        {
            DossierFieldType.LikePizza => SelectedEntry.LikePizza.Status != FieldStatus.Empty,
            DossierFieldType.DislikePizza => SelectedEntry.DislikePizza.Status != FieldStatus.Empty,
            DossierFieldType.Allergy => SelectedEntry.Allergy.Status != FieldStatus.Empty,
            DossierFieldType.Hobbies => SelectedEntry.Hobbies.Status != FieldStatus.Empty,
            DossierFieldType.Characteristic => SelectedEntry.Characteristic.Status != FieldStatus.Empty,
            _ => false,
        };
        if (isNotEmpty)
        {
            selectedFieldType = textButton.FieldType;
            VarianceController.CurrentSuspect = SelectedEntry;
            VarianceController.FieldType = textButton.FieldType;
            VarianceController.ShowPopupFindVariance(textButton.gameObject.transform.position);
        }
    }

    /// <summary>
    /// Appends a suspect unless its key is already present. Its position is the current count, so
    /// with three suspects the new one sits at 3. Raising Name to FromDialogue also fills its text
    /// from the data file.
    /// </summary>
    public void AddSuspect(string key)
    {
        for (int i = 0; i < Data.Count; i++)
        {
            if (Data[i].Key == key)
            {
                return;
            }
        }
        SuspectEntry suspectEntry = new SuspectEntry(Data.Count, key);
        suspectEntry.ChangeFieldStatus(DossierFieldType.Name, FieldStatus.FromDialogue);
        Data.Add(suspectEntry);
    }

    /// <summary>
    /// Returns the trimmed second column of the first row whose id contains key, then '_Name', then
    /// the suffix; returns null when no row does. Example: key k1 searches for k1_Name_rus, since
    /// the enum value is inserted by its name.
    /// </summary>
    public string GetSuspectName(string key)
    {
        var rows = Game.Instance.DossierDataFile;
        foreach (string row in rows)
        {
            string[] cols = row.Split(';');
            string fieldId = cols[0];
            if (fieldId.Contains($"{key}_{DossierFieldType.Name}_rus"))
            {
                return cols[1].Trim();
            }
        }
        return null;
    }

    /// <summary>
    /// Copies each field's text into a new SuspectInfo. The two pizza lines and the allergy line
    /// get a fixed label prefix, so they show the label even when the field text is null. The
    /// portrait is loaded from Resources by key.
    /// </summary>
    public SuspectInfo GetSuspectInfo(SuspectEntry suspectEntry)
    {
        SuspectInfo info = new SuspectInfo
        {
            Key = suspectEntry.Key,
            Name = suspectEntry.Name.Text,
            Age = suspectEntry.Age.Text,
            Occupation = suspectEntry.Occupation.Text,
            LikePizza = $"Любимая пицца: {suspectEntry.LikePizza.Text}",
            DislikePizza = $"Нелюбимая пицца: {suspectEntry.DislikePizza.Text}",
            Allergy = $"Аллергия: {suspectEntry.Allergy.Text}",
            Hobbies = suspectEntry.Hobbies.Text,
            Characteristic = suspectEntry.Characteristic.Text,
            Testimony = suspectEntry.Testimony.Text,
            IsInterrogationAvailable = suspectEntry.IsInterrogationAvailable
        };
        info.Sprite = Resources.Load<Sprite>($"SuspectIcons/{suspectEntry.Key}");

        return info;
    }

    /// <summary>
    /// Returns the untrimmed second column of the first row whose id contains key anywhere, or
    /// null. Because it matches with Contains, a key that appears inside a longer id also matches
    /// that row.
    /// </summary>
    public string GetFieldTextFromData(string key)
    {
        var rows = Game.Instance.DossierDataFile;
        foreach (string row in rows)
        {
            string[] cols = row.Split(';');
            string fieldId = cols[0];
            if (fieldId.Contains(key))
            {
                return cols[1];
            }
        }
        return null;
    }

    /// <summary>
    /// In Default mode nothing happens; any other mode shows the select popup over the chosen cell.
    /// </summary>
    private void TryShowPopupSelectSuspect(int cellPos)
    {
        if (SelectMode == SuspectSelectMode.Default)
        {
            return;
        }

        DossierCellUI uiCell = UI.GetCellByPos(cellPos);
        UI.ShowSelectButtonPopup(uiCell);
    }

    /// <summary>
    /// Only AskAboutSuspect does anything: it hides the inventory and has the dialogue ask about
    /// the selected suspect's key.
    /// </summary>
    private void HandleSelectSuspectButtonClick()
    {
        switch (SelectMode)
        {
            case SuspectSelectMode.AskAboutSuspect:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
                break;
            default:
                break;
        }
    }
}
