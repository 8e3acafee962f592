/*
 * One recorded line: speaker, text, its source (interrogation block, dialogue block, 0-based line)
 * for charge keys, and Index, its position in the protocol list.
 */
using UnityEngine;

public class ProtocolEntry
{
    public string CharacterName;
    public string Text;
    public int InterrogationBlockNumber;
    public int DialogueBlockNumber;
    public int LineNumber;
    public bool IsLieFound;
    public int Index;

    public ProtocolEntry(string characterName, string text, int interrogationBlockNumber, int dialogueBlockNumber, int lineNumber, int index)
    {
        CharacterName = characterName;
        Text = text;
        InterrogationBlockNumber = interrogationBlockNumber;
        DialogueBlockNumber = dialogueBlockNumber;
        LineNumber = lineNumber;
        IsLieFound = false;
        Index = index;
    }
}
