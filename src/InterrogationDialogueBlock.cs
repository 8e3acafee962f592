/*
 * Parsed dialogue block with its lines, answer choices and flow flags, filled by the controller's
 * parser.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterrogationDialogueBlock
{
    public string Key;
    public string CharacterKey;
    public int DialogueBlockNumber;
    public List<DialogueBlockLine> DialogueBlockLines;
    public string AnswersKey;
    public List<InterrogationAnswer> Answers;
    public bool HasAnswers;
    public bool EndSpeech;
    /// <summary>
    /// -1 when no next-block row exists, the parser's default.
    /// </summary>
    public int NextDialogueKey;
    public bool EndInterBlock;
    public bool NotRecordProtocol;

    /// <summary>
    /// Lists are created here so the parser can add to them directly.
    /// </summary>
    public InterrogationDialogueBlock()
    {
        DialogueBlockLines = new List<DialogueBlockLine>();
        Answers = new List<InterrogationAnswer>();
    }
}

public class InterrogationAnswer
{
    public string AnswerKey;
    public string Text;
    public int NextDialogueKey;

    public InterrogationAnswer(string answerKey)
    {
        AnswerKey = answerKey;
    }
}
