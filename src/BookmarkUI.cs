/*
 * Raises OnBookmarkClicked on any pointer click on this object, whichever mouse button was used.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class BookmarkUI : MonoBehaviour, IPointerClickHandler
{
    public event Action OnBookmarkClicked;
    public void OnPointerClick(PointerEventData eventData)
    {
        OnBookmarkClicked?.Invoke();
    }
}
