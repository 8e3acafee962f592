/*
 * Select-button popup that is moved onto a chosen cell; setNewParent decides whether it stays a
 * child of that cell or goes back to parent straight after placing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectEntryUI : MonoBehaviour
{
    [SerializeField]
    private RectTransform mainContainer;
    [SerializeField]
    private Button selectButton;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private bool setNewParent;
    [SerializeField]
    private Transform parent;
    
    public Action OnButtonClicked;

    public void Show(RectTransform cellRect)
    {
        // The object is activated first because a coroutine cannot be started on an inactive
        // object.
        gameObject.SetActive(true);
        SetToSelectedCell(cellRect);
    }
    
    private void SetToSelectedCell(RectTransform entryRect)
    {
        StartCoroutine(WaitUI(entryRect));
    }

    private IEnumerator WaitUI(RectTransform entryRect)
    {
        // The content is hidden for one frame so the layout can settle before placement, which
        // avoids a flash at the popup's old position.
        mainContainer.gameObject.SetActive(false);
        yield return null;
        // Parenting to the cell with a zeroed anchored position puts the popup on the cell's
        // anchor; reparenting while keeping world position leaves it there on screen.
        rectTransform.SetParent(entryRect, false);
        rectTransform.anchoredPosition = Vector2.zero;
        if (!setNewParent)
        {
            rectTransform.SetParent(parent, true);
        }
        mainContainer.gameObject.SetActive(true);

    }
    
    public void Hide()
    {
        if (setNewParent)
        {
            rectTransform.SetParent(parent, true);
        }
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        OnButtonClicked?.Invoke();
    }
}
