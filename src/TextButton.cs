/*
 * Clickable dossier text that reports only right-clicks, passing itself so listeners can read
 * which dossier field it represents; left and middle clicks are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TextButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private DossierFieldType fieldType;
    public DossierFieldType FieldType => fieldType;
    
    public event Action<TextButton> OnRightMouseBtnClicked; 
    
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnRightMouseBtnClicked?.Invoke(this);
        }
    }
}
