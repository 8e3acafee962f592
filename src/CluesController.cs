/*
 * Manages the clue page: it keeps clue entries in the game state list and places them on grid
 * cells by Position. It reacts to UI events for selection, drag swaps and the select popup.
 * PrepareUI subscribes to the page UI, and CleanupUI, called from the base OnDestroy, removes the
 * same handlers. Clue text comes from rows of Game.Instance.CluesDataFile split on ';', and
 * sprites come from Resources. SelectMode, set by InventoryController, decides whether selecting a
 * clue shows the popup and what its button triggers.
 */
using System.Collections.Generic;
using UnityEngine;

public class CluesController : PageController<ClueEntry, ClueCellUI, CluesUI>
{
    public ClueSelectMode SelectMode { get; set; }
    protected override List<ClueEntry> Data => Game.Instance.GameState.CluesData;
    private DialogueController DialogueController => GameScene.Instance.DialogueController;
    protected override void PrepareUI()
    {
        UI.InitializePageUI(gridSize);
        UI.OnCellSelected += HandleCellSelection;
        UI.OnSwapItems += HandleSwapClues;
        UI.OnStartDragging += HandleDragging;
        UI.OnItemActionRequested += HandleItemActionRequest;
        UI.OnPopupSelectButtonClicked += HandlePopupSelectClueButtonClick;
    }
    protected override void CleanupUI()
    {
        UI.OnCellSelected -= HandleCellSelection;
        UI.OnSwapItems -= HandleSwapClues;
        UI.OnStartDragging -= HandleDragging;
        UI.OnItemActionRequested -= HandleItemActionRequest;
        UI.OnPopupSelectButtonClicked -= HandlePopupSelectClueButtonClick;
    }
    protected override void SetDescription(ClueEntry entry)
    {
        ClueInfo info = GetClueInfo(entry.Key);
        UI.SetDescription(info);
    }
    /// <summary>
    /// Adds a clue at the first free cell and opens the inventory on the clue page. Returns the
    /// quantity left over: the input unchanged when the key is already present or every cell is
    /// taken, otherwise 0. The stored entry gets quantity 1 whatever was passed.
    /// </summary>
    public int AddClue(string key, int quantity)
    {
        if (GetEntryByKey(key) != null)
        {
            return quantity;
        }
        int freePos = GetFreePosition();
        if (freePos < 0)
        {
            return quantity;
        }
        ClueEntry clueEntry = AddClueInFreeCell(freePos, key);
        // Storing the clue as LastEntry makes ShowUI select it when the page opens.
        LastEntry = clueEntry;
        GameScene.Instance.InventoryController.ShowInventoryUI(PageName.Clues);
        quantity = 0;
        return quantity;
    }
    private ClueEntry AddClueInFreeCell(int freePos, string key)
    {
        ClueEntry clueEntry = new ClueEntry(freePos, 1, key);
        Data.Add(clueEntry);
        return clueEntry;
    }
    /// <summary>
    /// Scans positions 0 to gridSize-1 and returns the lowest one no entry uses, or -1 when all are
    /// taken. Example: gridSize 10 with entries at 0, 1 and 3 gives 2.
    /// </summary>
    private int GetFreePosition()
    {
        HashSet<int> occupiedPositions = new HashSet<int>();
        foreach (var entry in Data)
        {
            occupiedPositions.Add(entry.Position);
        }
        for (int i = 0; i < gridSize; i++)
        {
            if (!occupiedPositions.Contains(i))
            {
                return i;
            }
        }
        return -1;
    }
    private void HandleItemActionRequest(int index)
    {
    }
    /// <summary>
    /// Starts a drag from the cell at index by creating the dragged image from the clue's small
    /// sprite. Does nothing when the cell has no entry.
    /// </summary>
    private void HandleDragging(int index)
    {
        ClueEntry clueEntry = GetEntryAtPos(index);
        if (clueEntry == null) return;
        
        ClueInfo info = GetClueInfo(clueEntry.Key);
        if (clueEntry == null)
        {
            return;
        }
        UI.CreateDraggedEvidence(info.SmallSprite);
    }
    /// <summary>
    /// Moves the dragged clue to the target cell. If an entry is already there, it takes the source
    /// cell; otherwise the source cell is cleared. Both entries are read before any position
    /// changes, because GetEntryAtPos searches by Position and would otherwise find the moved clue.
    /// Example: dragging from 2 onto 5, which holds B, sets the dragged clue to 5 and B to 2.
    /// </summary>
    private void HandleSwapClues(int draggingClueIndex, int droppedOnClueIndex)
    {
        // The source cell is deselected before the move so the selection follows the clue to its
        // new cell.
        UI.DeselectCellByEntry(draggingClueIndex);
        ClueEntry draggingClueEntry = GetEntryAtPos(draggingClueIndex);
        ClueEntry droppedOnClueEntry = GetEntryAtPos(droppedOnClueIndex);
        draggingClueEntry.ChangePosition(droppedOnClueIndex);
        UI.UpdateOneCellByEntry(draggingClueEntry);
        UI.SelectCellByEntry(draggingClueEntry);
        ClueInfo info = GetClueInfo(draggingClueEntry.Key);
        UI.SetDescription(info);
        if (droppedOnClueEntry != null)
        {
            droppedOnClueEntry.ChangePosition(draggingClueIndex);
            UI.UpdateOneCellByEntry(droppedOnClueEntry);
        }
        else
        {
            UI.ResetOneCell(draggingClueIndex);
        }
    }
    /// <summary>
    /// Shows the clue's details and stores it as SelectedEntry for the popup actions. An empty cell
    /// clears the description instead.
    /// </summary>
    protected override void HandleCellSelection(int cellPos)
    {
        ClueEntry clueEntry = GetEntryAtPos(cellPos);
        if (clueEntry != null)
        {
            ClueInfo info = GetClueInfo(clueEntry.Key);
            UI.SetDescription(info);
            SelectedEntry = clueEntry;
            TryShowPopupSelectClue(cellPos);
        }
        else
        {
            UI.ResetDescription();
        }
    }
    /// <summary>
    /// Builds the display data on each call. Sprites are loaded from Resources by key. Title and
    /// description come from the second column of rows whose id starts with the key plus the given
    /// suffix. The scan does not stop at a match, so a later matching row overrides an earlier one.
    /// A key with no rows leaves Title and Description null.
    /// </summary>
    public ClueInfo GetClueInfo(string key)
    {
        ClueInfo info = new ClueInfo();
        info.Key = key;
        info.SmallSprite = Resources.Load<Sprite>("CluesIcons/" + key);
        info.FullSprite = Resources.Load<Sprite>("CluesDecriptionIcons/" + key);
        var rows = Game.Instance.CluesDataFile;
        foreach (string row in rows)
        {
            // A row whose id matches must have at least two ';'-separated columns, because cols[1]
            // is read.
            string[] cols = row.Split(';');
            string fieldId = cols[0];
            if (fieldId.StartsWith(key + "_title_rus"))
            {
                info.Title = cols[1];
            }
            if (fieldId.StartsWith(key + "_description_rus"))
            {
                info.Description = cols[1];
            }

        }
        return info;
    }
    /// <summary>
    /// In Default mode, selecting a clue only shows its description; any other mode offers the
    /// select popup over the cell.
    /// </summary>
    private void TryShowPopupSelectClue(int cellPos)
    {
        if (SelectMode == ClueSelectMode.Default)
        {
            return;
        }

        ClueCellUI uiCell = UI.GetCellByPos(cellPos);
        UI.ShowSelectButtonPopup(uiCell);
    }
    /// <summary>
    /// Acts on SelectedEntry according to SelectMode. The ask and charge modes hide the inventory
    /// first; the variance case does not hide it here.
    /// </summary>
    private void HandlePopupSelectClueButtonClick()
    {
        switch (SelectMode)
        {
            case ClueSelectMode.FindVariance:
                GameScene.Instance.VarianceController.AddVariance();
                break;
            case ClueSelectMode.AskAboutClue:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
                break;
            case ClueSelectMode.Charge:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.InterrogationController.TryToCharge(SelectedEntry.Key);
                break;
            default:
                break;
        }
    }
}
