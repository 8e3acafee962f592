/*
 * Clues page of the inventory: fills a grid of clue cells from CluesController, shows the selected
 * clue's full picture, title and description, and lets a clue be dragged onto another cell. A drag
 * begins by recording the source index and raising OnStartDragging. A drop onto a cell raises
 * OnSwapItems with the source and target indices. Ending the drag hides the follower icon and
 * clears the index. Disabling the page clears drag, popup and selection state, so it reopens
 * blank.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CluesUI : PageUI<ClueEntry, ClueCellUI>
{
    [SerializeField]
    private Image selectedClueImage;
    [SerializeField]
    private TextMeshProUGUI selectedClueTitle;
    [SerializeField]
    private TextMeshProUGUI selectedClueDesription;
    [SerializeField] 
    private UIMouseFollower mouseFollower;

    private CluesController CluesController => GameScene.Instance.CluesController;
    private VarianceController VarianceController => GameScene.Instance.VarianceController;
    public event Action<int> OnStartDragging; 
    public event Action<int> OnItemActionRequested; 
    public event Action<int, int> OnSwapItems;
    
    
    /// <summary>
    /// Index of the cell being dragged, or -1 when no drag is in progress; HandleSwap ignores drops
    /// while it is -1.
    /// </summary>
    private int currentlyDraggedClueIndex = -1;
    
    protected override void OnEnable() 
    {
        base.OnEnable();
        mouseFollower.Toggle(false);
        foreach (ClueCellUI clueCellUI in uiCells)
        {
            clueCellUI.OnCellSelected += HandleCellSelection;
            clueCellUI.OnClueBeginDrag += HandleBeginDrag;
            clueCellUI.OnCellDroppedOn += HandleSwap;
            clueCellUI.OnClueEndDrag += HandleEndDrag;
        }
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        mouseFollower.Toggle(false);
        HideSelectCellPopup();
        ResetDraggedClue();
        ResetSelection();
        foreach (ClueCellUI clueCellUI in uiCells)
        {
            clueCellUI.OnCellSelected -= HandleCellSelection;
            clueCellUI.OnClueBeginDrag -= HandleBeginDrag;
            clueCellUI.OnCellDroppedOn -= HandleSwap;
            clueCellUI.OnClueEndDrag -= HandleEndDrag;
        }
    }

    public override void UpdateOneCellByEntry(ClueEntry entry)
    {
        if (entry.Position >= uiCells.Count || entry.Position < 0) return;

        ClueInfo clue = CluesController.GetClueInfo(entry.Key);
        // A cell shows the small sprite only when one exists and the quantity is nonzero;
        // otherwise it is cleared, so a used-up clue leaves an empty cell.
        if (clue.SmallSprite != null && entry.Quantity != 0)
        {
            uiCells[entry.Position].SetData(clue.SmallSprite);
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
        // A null entry means the slot is free, so the cell is cleared instead of drawn.
        ClueEntry entry = CluesController.GetEntryAtPos(position);
        if (entry == null)
        {
            uiCells[position].ResetData();
            return;
        }
        UpdateOneCellByEntry(entry);
    }

    public void ResetOneCell(int cellPos)
    {
        uiCells[cellPos].ResetData();
    }

    private void HandleBeginDrag(ClueCellUI clueCell)
    {
        int index = uiCells.IndexOf(clueCell);
        // Drags that start on an empty cell, or on a cell not in this grid, are ignored, so no
        // index is recorded for them.
        if(index == -1 || clueCell.IsEmpty) return;

        currentlyDraggedClueIndex = index;
        clueCell.Select();
        OnStartDragging?.Invoke(index);
    }
    
    /// <summary>
    /// Turns on the icon that follows the mouse and gives it the dragged clue's sprite;
    /// ResetDraggedClue hides it again.
    /// </summary>
    public void CreateDraggedEvidence(Sprite sprite)
    {
        mouseFollower.Toggle(true);
        mouseFollower.SetData(sprite); 
    }

    private void HandleEndDrag(ClueCellUI clueCell)
    {
        if (currentlyDraggedClueIndex < 0 || currentlyDraggedClueIndex >= uiCells.Count) return;
        
        ResetDraggedClue();
    }
    
    private void ResetDraggedClue()
    {
        mouseFollower.Toggle(false);
        currentlyDraggedClueIndex = -1;
    }

    /// <summary>
    /// The drop has to arrive while currentlyDraggedClueIndex still holds the source, before the
    /// end-drag handler resets it; for example, dragging cell 2 onto cell 5 raises OnSwapItems(2,
    /// 5).
    /// </summary>
    private void HandleSwap(ClueCellUI clueCell)
    {
        int index = uiCells.IndexOf(clueCell);
        if(index == -1 || currentlyDraggedClueIndex == -1) return;
        OnSwapItems?.Invoke(currentlyDraggedClueIndex, index);
    }
    
    public override void ResetDescription()
    {
        selectedClueImage.gameObject.SetActive(false);
        selectedClueTitle.text = "";
        selectedClueDesription.text = "";
    }

    public void SetDescription(ClueInfo clue)
    {
        selectedClueImage.gameObject.SetActive(true);
        selectedClueImage.sprite = clue.FullSprite;
        selectedClueImage.preserveAspect = true;
        selectedClueTitle.text = clue.Title;
        selectedClueDesription.text = clue.Description;
    }
    
    protected override void HandleCellSelection(CellUI cell)
    {
        base.HandleCellSelection(cell);
    }

    public override void HideSelectCellPopup()
    {
        // Closing the popup also puts the controller's select mode back to Default.
        CluesController.SelectMode = ClueSelectMode.Default;
        popupSelectButtonUI.Hide();
    }
}
