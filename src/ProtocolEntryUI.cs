/*
 * Clickable protocol row that forwards left and right clicks as events carrying itself until
 * IsLieFound is set. It lets the view set its text, bold style and highlight. SetData copies
 * CharacterName and Index in so listeners can tell which row was clicked.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ProtocolEntryUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private TextMeshProUGUI lineTMP;

    public bool IsLieFound { get; set; }

    public string CharacterName { get; set; }
    public int Index { get; set; }
    public event Action<ProtocolEntryUI> OnLeftMouseBtnClicked;
    public event Action<ProtocolEntryUI> OnRightMouseBtnClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsLieFound)
        {
            return;
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnRightMouseBtnClicked?.Invoke(this);
        }

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OnLeftMouseBtnClicked?.Invoke(this);
        }
    }

    public void SetHighlight(bool value)
    {
        if (value)
        {
            // Orange (1, 0.5, 0) when highlighted, black otherwise.
            lineTMP.color = new Color(255.0f / 255.0f, 127.5f / 255.0f, 0.0f / 255.0f);
        }
        else
        {
            lineTMP.color = new Color(0.0f, 0.0f, 0.0f);
        }
    }

    public void SetFontBold()
    {
        lineTMP.fontStyle = FontStyles.Bold;
    }

    public void SetData(string characterName, string text, int entryIndex)
    {
        lineTMP.text = text;
        CharacterName = characterName;
        Index = entryIndex;
    }

    public void SetText(string text)
    {
        lineTMP.text = text;
    }
}
