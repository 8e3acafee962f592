/*
 * On click, writes both dropdown values into the text, or a prompt to choose one while the
 * placeholder dropdown still reads -1, which is treated as no selection.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
  [SerializeField] private TextMeshProUGUI text;
  [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
  [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

  public void OnButtonClick()
  {
    text.text = dropdownWithPlaceholder.value > -1 ? $"Selected values:\n{dropdownWithoutPlaceholder.value} - {dropdownWithPlaceholder.value}" : $"Error: Please make a selection";
  }
}
