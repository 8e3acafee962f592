/*
 * Debug buttons that save the game or reset the saves through Game.Instance.
 */
using UnityEngine;

public class TestSaveLoadButton : MonoBehaviour
{
    public void Save()
    {
        Game.Instance.SaveGame();
    }

    public void ResetSave()
    {
        Game.Instance.ResetSaves();
    }
}
