/*
 * Toggles the inventory when the inventory input is pressed, opening it on the Clues page.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Profiling;
public class InputManager : MonoBehaviour
{
    private InventoryController inventoryController => GameScene.Instance.InventoryController;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;

    private void Update()
    {        
    }

    /// <summary>
    /// Input System message handler receiving an InputValue; only presses act, so releases are
    /// ignored.
    /// </summary>
    private void OnInventoryToggle(InputValue value) 
    {
        if (value.isPressed)
        {
            if (!inventoryController.IsInventoryOpen)
            {
                inventoryController.ShowInventoryUI(PageName.Clues);
            }
            else
            {
                inventoryController.HideInventoryUI();
            }
        }
    }
}
