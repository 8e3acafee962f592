/*
 * Generic base for an inventory page that shows a list of entries on a grid of gridSize cells,
 * each entry placed by its Position. Subclasses supply the data list, the event wiring and the
 * description. Initialize must be called to run PrepareUI, and OnDestroy calls CleanupUI. ShowUI
 * resets the selection, refreshes the cells and selects LastEntry. The lookup helpers scan Data in
 * order and return default when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PageController<TEntry, TCellUI, TUI> : MonoBehaviour where TEntry : Entry where TCellUI : CellUI where TUI : PageUI<TEntry, TCellUI>
{
    /// <summary>
    /// Sets the number of cells; subclasses treat positions 0 to gridSize-1 as free slots.
    /// </summary>
    [SerializeField] protected int gridSize = 10;
    [SerializeField] protected TUI uiPage;
    protected abstract List<TEntry> Data { get; }
    protected abstract void PrepareUI();
    protected abstract void SetDescription(TEntry entry);
    protected abstract void HandleCellSelection(int entryPos);
    public TEntry SelectedEntry { get; protected set; }
    /// <summary>
    /// This is the entry selected when the page is next shown.
    /// </summary>
    protected TEntry LastEntry { get; set; }
    public TUI UI => uiPage;
    public virtual void Initialize()
    {
        PrepareUI();
    }

    private void OnDestroy()
    {
        CleanupUI();
    }
    public void ShowUI()
    {
        uiPage.Show();
        ResetSelection();
        UpdateUI();
        SelectLastEntry();
    }
    public virtual void HideUI()
    {
        uiPage.Hide();
    }
    protected virtual void CleanupUI()
    {
    }
    protected void ResetSelection()
    {
        UI.ResetSelection();
    }
    protected void UpdateUI()
    {
        UI.UpdateCells();
    }
    /// <summary>
    /// A null entry, or a grid size of zero or less, leaves the selection unchanged.
    /// </summary>
    protected void SelectEntry(TEntry entry)
    {
        if (entry != null && gridSize > 0)
        {
            UI.SelectCellByEntry(entry);
        }
    }
    protected void SelectFirstEntry()
    {
        TEntry entry = GetFirstEntry();
        SelectEntry(entry);
    }

    /// <summary>
    /// When no LastEntry is set, falls back to the last entry in list order, not the one with the
    /// highest position. With empty Data nothing is selected.
    /// </summary>
    protected void SelectLastEntry()
    {
        if (LastEntry == null && Data.Count > 0)
        {
            LastEntry = Data[Data.Count - 1];
        }
        SelectEntry(LastEntry);
    }

    /// <summary>
    /// Returns the entry with the lowest Position below gridSize, or default when there is none.
    /// Example: gridSize 10 with positions 4, 2 and 12 gives the entry at 2; the one at 12 is never
    /// chosen. When positions are equal, the first in the list wins.
    /// </summary>
    protected TEntry GetFirstEntry()
    {
        TEntry minEntry = default;

        int minPosition = gridSize;
        foreach (var entry in Data)
        {
            // Если это первая улика или ее позиция меньше текущей минимальной
            if (entry.Position < minPosition)
            {
                minPosition = entry.Position;
                minEntry = entry; // Запоминаем эту улику как минимальную
            }
        }
        return minEntry;
    }


    /// <summary>
    /// Returns the entry with the highest Position of 0 or more, taking the first in the list on
    /// ties. Returns default when Data is empty.
    /// </summary>
    public TEntry GetLastEntryByPos()
    {
        TEntry maxEntry = default;

        int maxPosition = -1;
        foreach (var entry in Data)
        {
            if (entry.Position > maxPosition)
            {
                maxPosition = entry.Position;
                maxEntry = entry;
            }
        }
        return maxEntry;
    }
    public TEntry GetLastEntryInList()
    {
        if (Data.Count > 0)
        {
            return Data[Data.Count - 1];
        }
        return default;

    }
    public TEntry GetEntryByKey(string key)
    {

        foreach (var entry in Data)
        {
            if (entry.Key == key)
            {
                return entry;
            }
        }
        return default;
    }
    /// <summary>
    /// Returns the first entry whose Position equals pos; cells are matched by Position, not by
    /// list index.
    /// </summary>
    public TEntry GetEntryAtPos(int pos)
    {
        foreach (var entry in Data)
        {
            if (entry.Position == pos)
            {
                return entry;
            }
        }
        return default;
    }
}
