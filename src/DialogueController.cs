/*
 * Runs a branching conversation. It builds a DialogueBlock by scanning the dialogue data rows
 * whose first column contains a key such as Guard_dialogueBlock_2_, shows its lines one request at
 * a time, then either shows answer buttons or moves on to the next block. The per-character block
 * number in GameState is both where a conversation starts and the saved progress. Finishing a
 * block or picking an answer writes the next number there, so a later SpeakTo resumes from it.
 * DialogueUI raises the input events subscribed in Awake, and clue and suspect requests are passed
 * on through OnAskAboutClue and OnAskAboutSuspect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One parsed block of conversation. NextDialogueKey is the block number saved for the character
/// when the block ends, and stays 0 unless the data gives one.
/// </summary>
public class DialogueBlock
{
    public string Key;

    public string CharacterKey;
    public int NumberDialogueBlock;

    public string AnswersKey;

    public int NextDialogueKey;
    public string NewClueKey;

    public bool HasAnswers;
    public bool EndSpeech;

    public List<DialogueBlockLine> DialogueBlockLines = new List<DialogueBlockLine>();
    public List<Answer> Answers = new List<Answer>();
}

public class DialogueBlockLine
{
    public string CharacterKey;
    public string CharacterName;
    public string Text;

    public DialogueBlockLine(string characterKey, string characterName, string text)
    {
        CharacterKey = characterKey;
        CharacterName = characterName;
        Text = text;
    }
}

/// <summary>
/// AnswerKey is the answer id read from the row key. NextDialogueKey is the block number saved when
/// this answer is picked, 0 if the data has none.
/// </summary>
public class Answer
{
    public string AnswerKey;

    public string Text;
    public int NextDialogueKey;

    public Answer(string answerKey)
    {
        AnswerKey = answerKey;
    }
}

public class DialogueController : MonoBehaviour
{
    /// <summary>
    /// Set true only after a block was found and shown. Character.SpeakTo checks it so that no
    /// second conversation starts on top of this one.
    /// </summary>
    public bool IsDialogueOpen;

    [SerializeField] private DialogueUI dialogueUI;

    private Character currentCharacter;
    private DialogueBlock currentDialogueBlock;

    /// <summary>
    /// Index of the next line to show in currentDialogueBlock; once every line has been shown it
    /// equals the line count.
    /// </summary>
    private int currentDialogueLineNumber;

    private Sprite playerSprite;
    private Sprite characterSprite;

    public System.Action OnAskAboutClue;
    public System.Action OnAskAboutSuspect;

    public Character CurrentCharacter => currentCharacter;

    private Dictionary<string, int> characterDialogueBlockNumber => Game.Instance.GameState.CharacterDialogueBlockNumber;
    private CluesController cluesController => GameScene.Instance.CluesController;
    private DossierController dossierController => GameScene.Instance.DossierController;

    private InterrogationController interrogationController => GameScene.Instance.InterrogationController;

    private void Awake() 
    {
        dialogueUI.OnNextDialogueLineRequested += HandleNextDialogueLineRequested;
        dialogueUI.OnAnswerButtonClicked += HandleAnswerButtonClicked;
        dialogueUI.OnClosingButtonClicked += EndSpeech;
        dialogueUI.OnAskAboutClueButtonClicked += HandleAskAboutClue;
        dialogueUI.OnAskAboutSuspectButtonClicked += HandleAskAboutSuspect;
        dialogueUI.OnInterrogationButtonClicked += StartInterrogation;
    }

    /// <summary>
    /// HideUI deactivates the UI object, which also unsubscribes its button handlers until ShowUI
    /// runs.
    /// </summary>
    private void Start()
    {
        IsDialogueOpen = false;
        
        dialogueUI.HideUI();
    }

    private void OnDestroy()
    {
        dialogueUI.OnNextDialogueLineRequested -= HandleNextDialogueLineRequested;
        dialogueUI.OnAnswerButtonClicked -= HandleAnswerButtonClicked;
        dialogueUI.OnClosingButtonClicked -= EndSpeech;
        dialogueUI.OnAskAboutClueButtonClicked -= HandleAskAboutClue;
        dialogueUI.OnAskAboutSuspectButtonClicked -= HandleAskAboutSuspect;
        dialogueUI.OnInterrogationButtonClicked -= StartInterrogation;
    }

    /// <summary>
    /// Requires the character's key in the block-number dictionary, which Character.SpeakTo adds.
    /// Returns false without opening the UI when the block for the saved number has neither lines
    /// nor answers, so the caller leaves the character visible.
    /// </summary>
    public bool StartDialogueWithCharacter(Character character)
    {
        string key = CreateDialogueBlockKey(character.Key, characterDialogueBlockNumber[character.Key]);
        currentDialogueBlock = GetDialogueBlockInfoByKey(key);

        if (currentDialogueBlock == null) return false;

        IsDialogueOpen = true;

        currentCharacter = character;
        currentDialogueLineNumber = 0;

        dialogueUI.ShowUI();
        playerSprite = Resources.Load<Sprite>("DialogueSprites/Dan");
        characterSprite = Resources.Load<Sprite>("DialogueSprites/" + character.Key);

        var suspectEntry = dossierController.GetEntryByKey(character.Key);
        dialogueUI.SetInterrogationButtonImage(suspectEntry.IsInterrogationAvailable);

        // Shows the first line at once; each later line waits for a dialogue-area click.
        HandleNextDialogueLineRequested();

        return true;
    }

    /// <summary>
    /// Leaves the saved block number untouched, so AskAbout can play a statement without moving the
    /// character's progress. On failure currentDialogueBlock is already null, so the next advance
    /// request closes the conversation.
    /// </summary>
    public bool ShowDialogue(string dialogueKey)
    {
        currentDialogueBlock = GetDialogueBlockInfoByKey(dialogueKey);

        if (currentDialogueBlock == null) return false;

        currentDialogueLineNumber = 0;
        HandleNextDialogueLineRequested();

        return true;
    }

    private bool ShowNextDialogue(Character character)
    {
        string dialogueKey = CreateDialogueBlockKey(character.Key, characterDialogueBlockNumber[character.Key]);

        return ShowDialogue(dialogueKey);
    }

    /// <summary>
    /// Every advance passes through here. For a block of three lines with answers, calls with the
    /// counter at 0, 1 and 2 show lines, and the call at 3 shows the answers. Without answers, that
    /// call finishes the block instead. A null block, left after a failed lookup or EndSpeech,
    /// closes the conversation.
    /// </summary>
    public void HandleNextDialogueLineRequested()
    {
        if (currentDialogueBlock == null || currentDialogueLineNumber < 0)
        {
            EndSpeech();
            return;
        }

        if (currentDialogueLineNumber < currentDialogueBlock.DialogueBlockLines.Count)
        {
            ShowNextDialogueLine();
            return;
        }

        if (currentDialogueLineNumber == currentDialogueBlock.DialogueBlockLines.Count)
        {
            if (currentDialogueBlock.HasAnswers)
            {
                ShowAnswers();
                return;
            }
            EndDialogue();
        }

    }

    /// <summary>
    /// The speaker key picks the portrait: Player uses the player sprite and any other key uses the
    /// current character's sprite. The answer buttons are hidden while a line is typed.
    /// </summary>
    private void ShowNextDialogueLine()
    {
        var dialogueBlockLine = currentDialogueBlock.DialogueBlockLines[currentDialogueLineNumber];

        Sprite talkingCharacterSprite;

        if (dialogueBlockLine.CharacterKey == "Player") talkingCharacterSprite = playerSprite;
        else talkingCharacterSprite = characterSprite;

        dialogueUI.HideButtons();
        dialogueUI.ShowDialoguePanel();
        dialogueUI.ShowNextLine(talkingCharacterSprite, dialogueBlockLine.CharacterName, dialogueBlockLine.Text);

        currentDialogueLineNumber++;
    }

    private void ShowAnswers()
    {
        dialogueUI.HideDialoguePanel();
        dialogueUI.ShowButtons();
        dialogueUI.SetTalkingCharacterSprite(characterSprite);
        dialogueUI.SetButtonsText(currentDialogueBlock.Answers);
    }

    /// <summary>
    /// The clue is granted and the next block number saved before deciding whether to close, so the
    /// progress is kept whether the speech ends or goes on. If the following block cannot be found,
    /// currentDialogueBlock becomes null and the next click ends the speech.
    /// </summary>
    private void EndDialogue()
    {
        if (currentDialogueBlock.NewClueKey != null && currentDialogueBlock.NewClueKey != "")
            cluesController.AddClue(currentDialogueBlock.NewClueKey, 1);

        characterDialogueBlockNumber[currentCharacter.Key] = currentDialogueBlock.NextDialogueKey;

        if (currentDialogueBlock.EndSpeech)
        {
            EndSpeech();
            return;
        }
        
        ShowNextDialogue(currentCharacter);
    }

    /// <summary>
    /// Clears the block state, closes the UI and makes visible again the character object that
    /// SpeakTo hid.
    /// </summary>
    private void EndSpeech()
    {
        currentDialogueBlock = null;
        currentDialogueLineNumber = 0;

        HideDialogueUI();

        currentCharacter.gameObject.SetActive(true);
    }

    private void HideDialogueUI()
    {
        dialogueUI.HideUI();
        IsDialogueOpen = false;
    }

    /// <summary>
    /// The button index maps straight into Answers, whose order is the order in which each answer
    /// id first appears in the data file. The chosen answer's number replaces the saved block
    /// number before the next block loads.
    /// </summary>
    private void HandleAnswerButtonClicked(int selectedButtonIndex)
    {
        if (selectedButtonIndex < 0 || selectedButtonIndex >= currentDialogueBlock.Answers.Count)
        {
            Debug.LogError($"Invalid answer button index: {selectedButtonIndex}");
            return;
        }

        var selectedAnswer = currentDialogueBlock.Answers[selectedButtonIndex];
        characterDialogueBlockNumber[currentCharacter.Key] = selectedAnswer.NextDialogueKey;

        ShowNextDialogue(currentCharacter);
    }

    /// <summary>
    /// The third part of the key is the block number, or 0 if it is not numeric. Each data row is
    /// split on ';', and only its key column and the value column after it are read. Any row whose
    /// key contains dialogueKey belongs to the block.
    /// </summary>
    public DialogueBlock GetDialogueBlockInfoByKey(string dialogueKey)
    {
        var dialogueBlock = new DialogueBlock();
        string[] dialogueKeyParts = dialogueKey.Split("_");

        dialogueBlock.CharacterKey = dialogueKeyParts[0];
        dialogueBlock.NumberDialogueBlock = int.TryParse(dialogueKeyParts[2], out var blockNumber) ? blockNumber : 0;
        dialogueBlock.AnswersKey = $"{dialogueBlock.CharacterKey}_dialogueBlock_{dialogueBlock.NumberDialogueBlock}_answer";
        dialogueBlock.EndSpeech = false;

        foreach (var line in Game.Instance.DialoguesDataFile)
        {
            var parts = line.Split(';');
            string key = parts[0];

            if (!key.Contains(dialogueKey)) continue;

            string[] lineParts = key.Split("_");

            //This is an answer
            if (key.Contains("answer"))
            {
                // For a key such as Guard_dialogueBlock_2_answer_1_text, index 4 of the '_' split
                // is 1, the answer id. Rows sharing an id fill the same Answer, and a row that is
                // neither text nor nextDialogueBlock still creates it.
                string answerKey = lineParts[4];
                var answer = FindAnswerByKey(answerKey, dialogueBlock);
                if (answer == null)
                {
                    answer = new Answer(answerKey);
                    dialogueBlock.Answers.Add(answer);
                }

                if (key.Contains("nextDialogueBlock"))
                {
                    answer.NextDialogueKey = int.Parse(parts[1]);
                }
                else if (key.Contains("text"))
                {
                    answer.Text = parts[1];
                }

                continue;
            }

            //Player
            if (lineParts.Length == 5 && lineParts[4].Trim() == "Player")
            {
                // A five-part key ending in Player is a player line, shown under a fixed display
                // name. Lines keep the order of their rows in the file.
                dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(lineParts[4].Trim(), "Дэн", parts[1].Trim()));
                continue;
            }
    
            //The other character (If the line key contains 5 parts, then this is the name of the speaking character)
            if (lineParts.Length == 5 && lineParts[4].Trim() == dialogueBlock.CharacterKey)
            {
                // Lines spoken by the block's own character take their display name from the
                // dossier.
                string suspectName = GameScene.Instance.DossierController.GetSuspectName(dialogueBlock.CharacterKey);
                dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(lineParts[4].Trim(), suspectName, parts[1].Trim()));
                continue;
            }

            if (key.Contains("dossierField"))
            {
                // This changes the dossier while the block is being built, before any of its lines
                // are on screen.
                var currentSuspectEntry = GameScene.Instance.DossierController.GetEntryByKey(dialogueBlock.CharacterKey);
                UpdateSuspectEntryField(parts[1].Trim(), currentSuspectEntry);
                continue;
            }

            // Only rows that are not answers get here, so an answer's own nextDialogueBlock row
            // never sets the block's number.
            if (key.Contains("nextDialogueBlock"))
            {
                dialogueBlock.NextDialogueKey = int.Parse(parts[1]);
                continue;
            }

            if (key.Contains("newClue"))
            {
                dialogueBlock.NewClueKey = parts[1].Trim();
                continue;
            }

            if (key.Contains("endOfSpeech"))
            {
                // The presence of the row alone ends the speech after this block; its value is not
                // read.
                dialogueBlock.EndSpeech = true;
                continue;
            }
        }

        dialogueBlock.HasAnswers = dialogueBlock.Answers.Count > 0;

        // A block with no lines and no answers counts as missing, and every caller treats null as
        // no such block.
        if (dialogueBlock.DialogueBlockLines.Count == 0 && !dialogueBlock.HasAnswers)
            return null;
        
        return dialogueBlock;
    }

    /// <summary>
    /// Linear search of the block's answers; null tells the caller the id is new and a new Answer
    /// must be created.
    /// </summary>
    private Answer FindAnswerByKey(string answerKey, DialogueBlock dialogueBlock)
    {
        foreach (var answer in dialogueBlock.Answers)
        {
            if (answer.AnswerKey == answerKey.Trim())
            {
                return answer;
            }
        }
        
        return null;
    }

    private void UpdateSuspectEntryField(string field, SuspectEntry suspectEntry)
    {
        if (suspectEntry == null) return;

        DossierFieldType dossierFieldType = GetDossierFieldType(field);
        suspectEntry.ChangeFieldStatus(dossierFieldType, FieldStatus.FromDialogue, null);
    }

    /// <summary>
    /// Matches the name case-insensitively against DossierFieldType. An unknown name logs a warning
    /// and falls back to Name.
    /// </summary>
    private DossierFieldType GetDossierFieldType(string field)
    {
        if (System.Enum.TryParse(field, true, out DossierFieldType dossierFieldType))
        {
            return dossierFieldType;
        }

        Debug.LogWarning("Unhandled field: " + field);

        return DossierFieldType.Name;
    }

    private void HandleAskAboutClue()
    {
        OnAskAboutClue?.Invoke();
    }

    private void HandleAskAboutSuspect()
    {
        OnAskAboutSuspect?.Invoke();
    }

    /// <summary>
    /// Example: a character key Guard and key knife give statement_Guard_knife. A matching row with
    /// value 7 plays Guard_dialogueBlock_7_ through ShowDialogue, so the saved block number does
    /// not change.
    /// </summary>
    public void AskAbout(string key)
    {
        string statementKey = "statement_" + CurrentCharacter.Key + "_" + key;

        int statementNumber = FindStatement(statementKey);

        if (statementNumber == -1) return;

        string dialogueKey = CreateDialogueBlockKey(CurrentCharacter.Key, statementNumber);

        ShowDialogue(dialogueKey);
    }

    /// <summary>
    /// Returns the value column of the first row whose key contains statementKey, or 0 if that
    /// value is not an integer. Returns -1 when no row matches, so AskAbout does nothing.
    /// </summary>
    private int FindStatement(string statementKey)
    {
        foreach (var line in Game.Instance.StatementsDataFile)
        {
            string[] parts = line.Split(';');
            string key = parts[0];

            if (!key.Contains(statementKey)) continue;

            int.TryParse(parts[1], out int number);

            return number;
        }

        return -1;
    }

    /// <summary>
    /// The trailing underscore keeps a lookup for block 1 from also collecting rows of block 12,
    /// because "_12_" does not contain "_1_".
    /// </summary>
    public string CreateDialogueBlockKey(string characterKey, int dialogueNumber)
    {
        return $"{characterKey}_dialogueBlock_{dialogueNumber}_";
    }

    /// <summary>
    /// Acts only when the dossier marks interrogation as available. It then closes the dialogue
    /// without EndSpeech, so the character object is not reactivated here, and hands the character
    /// to the interrogation controller.
    /// </summary>
    private void StartInterrogation()
    {
        var suspectEntry = dossierController.GetEntryByKey(currentCharacter.Key);

        if (suspectEntry.IsInterrogationAvailable)
        {
            currentDialogueBlock = null;
            currentDialogueLineNumber = 0;
            HideDialogueUI();

            interrogationController.StartInterrogationWithCharacter(currentCharacter);
        }
    }
}
