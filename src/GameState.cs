/*
 * Serializable save data. The lists go into the JSON; the dictionary is rebuilt and flattened by
 * Game's load and save.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class GameState
{
    public List<ClueEntry> CluesData;
    public List<SuspectEntry> DossierData;
    public List<string> FoundClues;

    /// <summary>
    /// Parallel lists that mirror CharacterDialogueBlockNumber; they are current only right after a
    /// save or a load.
    /// </summary>
    public List<string> CharacterDialogueNumberKeys;
    public List<int> CharacterDialogueNumberValues;
    [System.NonSerialized]
    public Dictionary<string, int> CharacterDialogueBlockNumber;

    public GameState()
    {
        CluesData = new List<ClueEntry>();
        DossierData = new List<SuspectEntry>();
        FoundClues = new List<string>();

        CharacterDialogueNumberKeys = new List<string>();
        CharacterDialogueNumberValues = new List<int>();
        CharacterDialogueBlockNumber = new Dictionary<string, int>();
    }
}
