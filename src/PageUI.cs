/*
 * Shared base for the inventory pages: owns the list of cell views, builds them once, redraws them
 * one slot at a time through the subclass's update methods, and tracks which cell is selected.
 * Selection flows from a cell into HandleCellSelection, which deselects the previous cell and
 * raises OnCellSelected with the grid index. The select-button popup is placed on a chosen cell,
 * and its click is passed on through OnPopupSelectButtonClicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region PageUI

public abstract class PageUI<TEntry, TCellUI> : MonoBehaviour where TEntry : Entry where TCellUI : CellUI
{
    [SerializeField]
    protected RectTransform contentPanel;
    [SerializeField]
    protected TCellUI cellPrefab;
    [SerializeField]
    protected RectTransform viewportRect;
    [SerializeField]
    protected List<TCellUI> uiCells = new List<TCellUI>();

    public TCellUI CurrentSelectedCell { get; set; }
    public Action<int> OnCellSelected;

    #region Popup Select Cell

    [Header("Popup Select Clue")]
    [SerializeField]
    protected PopupSelectEntryUI popupSelectButtonUI;
    public Action OnPopupSelectButtonClicked; 

    #endregion

    protected virtual void OnEnable()
    {
        popupSelectButtonUI.OnButtonClicked += HandleSelectButtonClick;
    }

    protected virtual void OnDisable()
    {
        popupSelectButtonUI.OnButtonClicked -= HandleSelectButtonClick;
    }

    public void InitializePageUI(int gridSize)
    {
        // Each new cell gets its loop index and is appended to uiCells, after any cells already in
        // the list.
        for (int i = 0; i < gridSize; i++)
        {
            TCellUI cell = Instantiate(cellPrefab, contentPanel);
            cell.Index = i;
            uiCells.Add(cell);
        }
        // Forces the layout group to place the new cells now rather than at the end of the frame,
        // so their positions can be used right away.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentPanel);
    }
    
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCells()
    {
        for (int i = 0; i < uiCells.Count; i++)
        {
            UpdateOneCellByPos(i);
        }
    }

    #region Updating

    public abstract void UpdateOneCellByEntry(TEntry entry);
    
    public abstract void UpdateOneCellByPos(int position);
    

    #endregion

    #region CellSelection and Description

    public void SelectCellByEntry(TEntry entry)
    {
        // Position is used directly as the list index, so it must lie inside the grid.
        uiCells[entry.Position].Select();
    }
    
    public void DeselectCellByEntry(int position)
    {
        uiCells[position].Deselect();
    }

    public void ResetSelection()
    {
        ResetDescription();
        DeselectAllCells();
    }

    protected void DeselectAllCells()
    {
        foreach (TCellUI cellUI in uiCells)
        {
            cellUI.Deselect();
        }
    }

    public abstract void ResetDescription();

    protected virtual void HandleCellSelection(CellUI cell)
    {
        // Cells of another type, or cells not in this page's list, are ignored.
        if (cell is not TCellUI cellUI) return;
    
        int index = uiCells.IndexOf(cellUI);
        if(index == -1) return;

        // Reselecting the current cell skips the deselect so it stays highlighted; the event still
        // fires.
        if (cellUI != CurrentSelectedCell)
        {
            CurrentSelectedCell?.Deselect();
        }
    
        CurrentSelectedCell = cellUI;
    
        OnCellSelected?.Invoke(index);
    }

    protected void HandleShowCellActions(CellUI item)
    {
    }

    public TCellUI GetCellByPos(int position)
    {
        return uiCells[position];
    }


    #endregion
    
    #region Description Field

    public abstract void HideSelectCellPopup();

    public void ShowSelectButtonPopup(TCellUI selectedCell)
    {
        RectTransform cellTransform = selectedCell.GetComponent<RectTransform>();
        popupSelectButtonUI.Show(cellTransform);
    }

    protected void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }

    #endregion
}
#endregion
