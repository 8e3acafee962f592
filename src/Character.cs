/*
 * Starts a conversation when this character is spoken to, unless one is already open. A character
 * seen for the first time is registered at dialogue block 0 and added to the dossier as a suspect.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
    [SerializeField] private string key;

    private Dictionary<string, int> characterDialogueNumber => Game.Instance.GameState.CharacterDialogueBlockNumber;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;

    public string Key => key;

    public void SpeakTo()
    {
        if (dialogueController.IsDialogueOpen) return;

        if (!characterDialogueNumber.ContainsKey(key))
        {
            characterDialogueNumber[key] = 0;
            GameScene.Instance.DossierController.AddSuspect(key);
        }

        if (!dialogueController.StartDialogueWithCharacter(this)) return;


        // Hidden only after a block was found and shown; DialogueController.EndSpeech makes the
        // object visible again.
        this.gameObject.SetActive(false);
    }
}
