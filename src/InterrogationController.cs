/*
 * Runs an interrogation by building each dialogue block from the 'key;value' rows of
 * Game.Instance.InterrogationsDataFile. The keys come from the character, the interrogation block
 * number and the dialogue block number. Each click shows one line, then answer buttons, then
 * follows the block's next-block link. Recorded lines become protocol entries; the player picks
 * one and TryToCharge matches it against a clue, which marks a found lie and may play a reaction
 * block before resuming. An end-of-interrogation-block dialogue advances only once the charges
 * found equal those counted in Game.Instance.ChargesDataFile. InterrogationUI raises the clicks
 * and this class tells it which panels to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InterrogationController : MonoBehaviour
{
    /// <summary>
    /// Source of the click events bound in Awake, and target of the show/hide calls.
    /// </summary>
    [SerializeField] private InterrogationUI UI;

    /// <summary>
    /// Set true when StartInterrogationWithCharacter opens the UI, false in Start and whenever the
    /// interrogation UI is hidden.
    /// </summary>
    public bool IsInterrogationOpen = false;

    public Character CurrentCharacter
    {
        get { return currentCharacter; }
    }

    /// <summary>
    /// Resolved through GameScene.Instance on each access rather than cached.
    /// </summary>
    private InventoryController inventoryController { get { return GameScene.Instance.InventoryController; } }
    private CluesController CluesController { get { return GameScene.Instance.CluesController; } }
    private DossierController DossierController { get { return GameScene.Instance.DossierController; } }

    private Character currentCharacter;

    /// <summary>
    /// Holds the interrogation block number, its charge count and charges found so far; a new
    /// object is made on each StartInterrogationWithCharacter.
    /// </summary>
    private InterrogationBlock currentInterrogationBlock;
    private InterrogationDialogueBlock currentDialogueBlock;
    /// <summary>
    /// Dialogue block to load next; -1 makes ShowNextDialogueBlock end the speech.
    /// </summary>
    private int currentDialogueBlockNumber = 0;
    /// <summary>
    /// Index of the next line to show; once every line is shown it equals the line count, which
    /// ShowProtocol and HandleNextDialogueLineRequested use to tell the block is done.
    /// </summary>
    private int currentDialogueLineNumber = 0;
    /// <summary>
    /// All recorded lines since the speech began, kept across interrogation blocks and cleared only
    /// by EndSpeech.
    /// </summary>
    private List<ProtocolEntry> currentProtocolLines = new List<ProtocolEntry>();

    /// <summary>
    /// TryToCharge reads this entry's block and line numbers, so HandlePopupSelectEntryClick must
    /// set it first.
    /// </summary>
    private ProtocolEntry selectedProtocolLine;

    /// <summary>
    /// Resume point saved by TryToCharge before a reaction block and restored by EndDialogueBlock.
    /// </summary>
    private InterrogationDialogueBlock lastRecordDialogueBlock;
    private int lastRecordDialogueLineNumber = 0;

    private Sprite playerSprite;
    private Sprite characterSprite;

    /// <summary>
    /// Raised with no arguments; the picked entry is kept in selectedProtocolLine.
    /// </summary>
    public Action OnOpenInventoryForCharge;

    private void Awake()
    {
        UI.OnNextDialogueLineRequested += HandleNextDialogueLineRequested;
        UI.OnAnswerButtonClicked += HandleAnswerButtonClicked;
        UI.OnClosingButtonClicked += HideProtocol;
        UI.OnProtocolOpenRequested += ShowProtocol;
        UI.OnInventoryOpenRequested += ShowInventory;
        UI.OnPopupSelectEntryClicked += HandlePopupSelectEntryClick;
    }

    private void Start()
    {
        IsInterrogationOpen = false;
        UI.HideUI();
    }

    private void OnDestroy()
    {
        UI.OnNextDialogueLineRequested -= HandleNextDialogueLineRequested;
        UI.OnAnswerButtonClicked -= HandleAnswerButtonClicked;
        UI.OnClosingButtonClicked -= HideProtocol;
        UI.OnProtocolOpenRequested -= ShowProtocol;
        UI.OnInventoryOpenRequested -= ShowInventory;
        UI.OnPopupSelectEntryClicked -= HandlePopupSelectEntryClick;
    }

    public void StartInterrogationWithCharacter(Character character)
    {
        currentDialogueBlockNumber = 0;
        currentCharacter = character;

        currentInterrogationBlock = new InterrogationBlock();
        currentInterrogationBlock.NumberInterrogationBlock = 0;
        // currentCharacter and the new block must already be set, because FindNumberChargesInBlock
        // builds its key from both.
        currentInterrogationBlock.NumberCharges = FindNumberChargesInBlock();
        currentInterrogationBlock.NumberFoundCharges = 0;
                
        UI.ShowUI();

        // Lines keyed Player use this sprite; every other line uses the one loaded by the
        // character's Key.
        playerSprite = Resources.Load<Sprite>("DialogueSprites/Dan");
        characterSprite = Resources.Load<Sprite>("DialogueSprites/" + character.Key);


        IsInterrogationOpen = true;

        var dialogueKey = CreateDialogueBlockKey(character.Key, currentInterrogationBlock.NumberInterrogationBlock, currentDialogueBlockNumber);
        ShowDialogue(dialogueKey);
    }

    public void ShowDialogue(string dialogueKey)
    {
        // A key with no lines and no answers yields null, and the previous block and line number
        // stay as they were.
        currentDialogueBlock = GetDialogueBlockInfoByKey(dialogueKey);

        if (currentDialogueBlock == null)
        {
            return;
        }

        currentDialogueLineNumber = 0;
        // The first line appears at once, without waiting for a click.
        HandleNextDialogueLineRequested();
    }

    private void ShowNextDialogueBlock(Character character)
    {
        // -1 means no next block: the counter is reset for the next speech and the interrogation
        // closes.
        if (currentDialogueBlockNumber == -1)
        {
            currentDialogueBlockNumber = 0;
            EndSpeech();
            return;
        }

        var dialogueKey = CreateDialogueBlockKey(character.Key, currentInterrogationBlock.NumberInterrogationBlock, currentDialogueBlockNumber);
        ShowDialogue(dialogueKey);
    }

    public void HandleNextDialogueLineRequested()
    {
        // A null block, as after EndSpeech, or a negative line number closes the interrogation
        // instead of indexing.
        if (currentDialogueBlock == null || currentDialogueLineNumber < 0)
        {
            EndSpeech();
            return;
        }

        if (currentDialogueLineNumber < currentDialogueBlock.DialogueBlockLines.Count)
        {
            ShowNextDialogueLine();
        }
        else if (currentDialogueBlock.HasAnswers)
        {
            ShowAnswers();
        }
        else
        {
            EndDialogueBlock();
        }
    }


    private void ShowNextDialogueLine()
    {
        var line = currentDialogueBlock.DialogueBlockLines[currentDialogueLineNumber];

        // Lines of NotRecordProtocol blocks are shown but never enter the protocol, so they cannot
        // be charged.
        if (!currentDialogueBlock.NotRecordProtocol)
        {
            // Index is the current count, so it equals the entry's position here and in the UI
            // list built from it; LineNumber is 0-based, taken before the increment below.
            var protocolEntry = new ProtocolEntry(line.CharacterName, line.Text, currentInterrogationBlock.NumberInterrogationBlock, currentDialogueBlockNumber, currentDialogueLineNumber, currentProtocolLines.Count);
            currentProtocolLines.Add(protocolEntry);
        }

        var sprite = line.CharacterKey == "Player" ? playerSprite : characterSprite;

        // Showing the dialogue panel clears the UI's isButtonsVisible flag, so closing the
        // protocol returns to the text.
        UI.HideButtons();
        UI.ShowDialoguePanel();
        UI.ShowNextLine(sprite, line.CharacterName, line.Text);

        currentDialogueLineNumber++;
    }

    private void ShowAnswers()
    {
        UI.HideDialoguePanel();
        UI.SetNumberButtons(currentDialogueBlock.Answers.Count);
        UI.ShowButtons();
        UI.SetTalkingCharacterSprite(characterSprite);
        UI.SetButtonsText(currentDialogueBlock.Answers);
    }

    private void EndDialogueBlock()
    {
        if (currentDialogueBlock.NotRecordProtocol)
        {
            if (currentDialogueBlock.NextDialogueKey == -1)
            {
                currentDialogueBlock = lastRecordDialogueBlock;
                currentDialogueLineNumber = lastRecordDialogueLineNumber;

                HandleNextDialogueLineRequested();
                return;
            }   
            
            currentDialogueBlockNumber = currentDialogueBlock.NextDialogueKey;
            ShowNextDialogueBlock(currentCharacter);
            return;
        }
        
        // Advances only when found charges equal the block's count, so 0 charges advances at once;
        // e.g. 1 of 2 found opens the protocol without its close and charge buttons.
        if (currentDialogueBlock.EndInterBlock)
        {
            if (currentInterrogationBlock.NumberFoundCharges == currentInterrogationBlock.NumberCharges)
            {
                NextInterrogationBlock();
            }
            else
            {
                ShowProtocol();
            }

            return;
        }

        // The parser defaults NextDialogueKey to -1, so a block with no next row also closes the
        // interrogation.
        if (currentDialogueBlock.EndSpeech || currentDialogueBlock.NextDialogueKey == -1)
        {
            EndSpeech();
            return;
        }

        currentDialogueBlockNumber = currentDialogueBlock.NextDialogueKey;
        ShowNextDialogueBlock(currentCharacter);
    }

    private void EndSpeech()
    {
        // Dropping the protocol here means charges can only be made within one speech.
        currentProtocolLines.Clear();
        UI.ClearProtocol();
        currentDialogueBlock = null;
        currentDialogueLineNumber = 0;
        HideInterrogationUI();
        // Re-enables the character's GameObject; currentCharacter is kept.
        currentCharacter.gameObject.SetActive(true);
    }

    private void HideInterrogationUI()
    {
        UI.HideUI();
        IsInterrogationOpen = false;
    }

    private void HandleAnswerButtonClicked(int selectedButtonIndex)
    {
        // Indexes outside the current block's answers are logged and ignored.
        if (selectedButtonIndex < 0 || selectedButtonIndex >= currentDialogueBlock.Answers.Count)
        {
            Debug.LogError($"Invalid answer button index: {selectedButtonIndex}");
            return;
        }

        var answer = currentDialogueBlock.Answers[selectedButtonIndex];
        // An answer with no nextDialogueBlock row keeps the int default 0 and leads to block 0.
        currentDialogueBlockNumber = answer.NextDialogueKey;

        ShowNextDialogueBlock(currentCharacter);
    }

    public InterrogationDialogueBlock GetDialogueBlockInfoByKey(string dialogueKey)
    {
        InterrogationDialogueBlock info = new InterrogationDialogueBlock();

        var dialogueKeyParts = dialogueKey.Split("_");
        info.CharacterKey = dialogueKeyParts[0];
        // The split assumes a character key without '_'; a non-numeric part 4 gives 0.
        info.DialogueBlockNumber = int.TryParse(dialogueKeyParts[4], out int blockNumber) ? blockNumber : 0;
        info.AnswersKey = $"{info.CharacterKey}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}_answer_{info.DialogueBlockNumber}_";
        info.EndSpeech = false;
        info.NotRecordProtocol = false;
        info.NextDialogueKey = -1;

        foreach (var dataLine in Game.Instance.InterrogationsDataFile)
        {
            var keyAndData = dataLine.Split(';');
            var key = keyAndData[0];
            if (key.Contains(dialogueKey))
            {
                var lineParts = key.Split("_");
                // A 7-part key ends with the speaker: Player gets the fixed player name, the
                // character's own key gets the dossier name; any other key falls through to the
                // flag checks.
                if (lineParts.Length == 7 && lineParts[6].Trim() == "Player")
                {
                    info.DialogueBlockLines.Add(new DialogueBlockLine(lineParts[6].Trim(), "Дэн", keyAndData[1].Trim()));
                }
                else if (lineParts.Length == 7 && lineParts[6].Trim() == info.CharacterKey)
                {
                    var characterName = GameScene.Instance.DossierController.GetSuspectName(info.CharacterKey);
                    info.DialogueBlockLines.Add(new DialogueBlockLine(lineParts[6].Trim(), characterName, keyAndData[1].Trim()));
                }
                else if (key.Contains("nextDialogue"))
                {
                    // Int32.Parse throws on a non-numeric value, unlike the TryParse used for the
                    // block number.
                    info.NextDialogueKey =  Int32.Parse(keyAndData[1]);
                }
                else if (key.Contains("endOfSpeech"))
                {
                    info.EndSpeech = true;
                }
                else if (key.Contains("endInterrogationBlock"))
                {
                    info.EndInterBlock = true;
                }
                else if(key.Contains("notRecordProtocol"))
                {
                    info.NotRecordProtocol = true;
                }
            }
            else if (key.Contains(info.AnswersKey))
            {
                // Part 5 is the answer id; rows sharing an id fill one answer, and answers keep
                // the order their ids first appear.
                var answerKey = key.Split("_")[5];

                var existingAnswer = FindAnswerByKey(answerKey, info);

                if (existingAnswer == null)
                {
                    info.Answers.Add(new InterrogationAnswer(answerKey));
                    existingAnswer = info.Answers[info.Answers.Count - 1];
                }

                // nextDialogueBlock is tested before text, so a key containing both sets only the
                // next block.
                if (key.Contains("nextDialogueBlock"))
                {
                    existingAnswer.NextDialogueKey = int.Parse(keyAndData[1]);
                }
                else if (key.Contains("text"))
                {
                    existingAnswer.Text = keyAndData[1];
                }
            }
        }
        info.HasAnswers = info.Answers.Count > 0;

        // A block with neither lines nor answers counts as absent even if it has flags.
        if (info.DialogueBlockLines.Count == 0 && !info.HasAnswers)
        {
            return null;
        }

        return info;
    }

    private InterrogationAnswer FindAnswerByKey(string answerKey, InterrogationDialogueBlock dialogueBlock)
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

    private string CreateDialogueBlockKey(string characterKey, int interrogationBlockNumber, int dialogueNumber)
    {
        // The trailing '_' keeps the substring match from treating block 1 as a prefix of block
        // 10.
        return $"{characterKey}_interrogationBlock_{interrogationBlockNumber}_dialogueBlock_{dialogueNumber}_";
    }

    private void ShowProtocol()
    {
        // Rebuilt from currentProtocolLines on every open so UI indexes match this list.
        UI.ClearProtocol();
        UI.ShowProtocol(currentProtocolLines);

        // Needs a current block, which is null after EndSpeech.
        if(currentDialogueBlock.EndInterBlock && currentDialogueLineNumber >= currentDialogueBlock.DialogueBlockLines.Count)
        {
            UI.ToggleEndInterrogationBlock(false);
        }
        else
        {
            UI.ToggleEndInterrogationBlock(true);
        }
    }

    private void HideProtocol()
    {
        UI.HideProtocol();
    }

    private void ShowInventory()
    {
        inventoryController.ShowInventoryUI(PageName.Clues);
    }

    private void HandlePopupSelectEntryClick(int selectedEntryIndex)
    {
        selectedProtocolLine = currentProtocolLines[selectedEntryIndex];
        OnOpenInventoryForCharge?.Invoke();
    }

    public void TryToCharge(string clueKey)
    {        
        var chargeKey = $"charge_{CurrentCharacter.Key}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}";
        chargeKey = $"{chargeKey}_{selectedProtocolLine.DialogueBlockNumber}_{selectedProtocolLine.LineNumber}_{clueKey}";

        Charge newCharge = FindCharge(chargeKey);

        // No matching text or next-block row means the clue does not fit the line, and nothing
        // changes.
        if (newCharge.DialogueBlockNumber == -1 && newCharge.Text == null)
        {
            return;
        }

        // Each success counts once; the entry takes the charge text and, marked found, ignores
        // further clicks in the UI.
        currentInterrogationBlock.NumberFoundCharges++;
        selectedProtocolLine.IsLieFound = true;
        selectedProtocolLine.Text = newCharge.Text;

        UI.UpdateProtocolLine(selectedProtocolLine);
        UI.HideSelectEntryPopup();

        // Saves the current block and line so that a non-recorded reaction block ending without a
        // next key resumes here.
        if (newCharge.DialogueBlockNumber != -1)
        {
            lastRecordDialogueBlock = currentDialogueBlock;
            lastRecordDialogueLineNumber = currentDialogueLineNumber;
            UI.HideProtocol();

            var dialogueKey = CreateDialogueBlockKey(CurrentCharacter.Key, currentInterrogationBlock.NumberInterrogationBlock, newCharge.DialogueBlockNumber);
            ShowDialogue(dialogueKey);
        }
    }

    /// <summary>
    /// Returns -1 and null when no row matches; a failed TryParse gives 0, and later matching rows
    /// overwrite earlier ones.
    /// </summary>
    private Charge FindCharge(string chargeKey)
    {
        Charge charge = new Charge();
        charge.DialogueBlockNumber = -1;
        charge.Text = null;

        foreach (var dataLine in Game.Instance.ChargesDataFile)
        {
            var keyAndData = dataLine.Split(';');
            var key = keyAndData[0];

            if (key.Contains(chargeKey))
            {
                if (key.Contains("nextDialogueBlock"))
                {
                    int.TryParse(keyAndData[1], out int dialogueBlockNumber);
                    charge.DialogueBlockNumber = dialogueBlockNumber;
                }
                else if (key.Contains("text"))
                {
                    charge.Text = keyAndData[1];
                }
            }
        }

        return charge;
    }

    /// <summary>
    /// Counts distinct values of rows whose trimmed key is exactly
    /// 'charge_&lt;char&gt;_interrogationBlock_&lt;n&gt;'; e.g. values 1, 2, 1 give 2.
    /// </summary>
    private int FindNumberChargesInBlock()
    {
        var keyMask = $"charge_{currentCharacter.Key}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}";
        HashSet<string> uniqueNumbers = new HashSet<string>();

        foreach (var dataLine in Game.Instance.ChargesDataFile)
        {
            var keyAndData = dataLine.Split(';');

            if (keyAndData[0].Trim() == keyMask)
            {
                uniqueNumbers.Add(keyAndData[1]);
            }
        }

        return uniqueNumbers.Count;
    }

    /// <summary>
    /// Opens dialogue block 0 of the next interrogation block and recounts its charges; the
    /// protocol is kept.
    /// </summary>
    public void NextInterrogationBlock()
    {
        currentInterrogationBlock.NumberInterrogationBlock++;
        currentInterrogationBlock.NumberCharges = FindNumberChargesInBlock();
        currentInterrogationBlock.NumberFoundCharges = 0;
        currentDialogueBlockNumber = 0;
        ShowNextDialogueBlock(currentCharacter);
    }
}

/// <summary>
/// FindCharge result: the text for the protocol entry and the reaction dialogue block, -1 meaning
/// none.
/// </summary>
public class Charge
{
    public string Text;
    public int DialogueBlockNumber;
}
