/*
 * One test for each job of the game, played from the start with typed commands as a player would.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets from GameTest a fresh player in its own directory, so its commands start at the
/// opening screen. The assertions match substrings of the screen text that Run or Player.Screen
/// returns, where each entry starts with a path and a colon.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void TheStartShowsTheWorldWithTheWindowsHidden()
    {
        StringWriter output = new StringWriter();
        // An empty input gives Main no commands to play, so the captured output holds only what it
        // writes before reading any command.
        Console.SetIn(new StringReader(""));
        Console.SetOut(output);
        Program.Main();
        // Console output is set back to an auto-flushing writer on standard output; otherwise the
        // StringWriter would stay the console's output after this test.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        string screen = output.ToString();

        Assert.Contains("World/knife: *", screen);
        Assert.Contains("World/chef: *", screen);
        Assert.Contains("Canvas/Debug/Save: \"Сохранить\" *", screen);
        Assert.Contains("Canvas/DropdownSample/DropdownWithPlaceholder: \"-1\"", screen);
        // A hidden window leaves no entry on the screen at all, so its name is absent from the
        // whole text.
        Assert.DoesNotContain("Inventory", screen);
        Assert.DoesNotContain("Dialogue", screen);
        Assert.DoesNotContain("Interrogation", screen);
    }

    [Fact]
    public void PickingUpAClueShowsItInTheInventoryAndTakesItFromTheWorld()
    {
        // Picking up a clue puts it in the first cell, 0, and opens the inventory with the clue
        // selected, so the detail panel shows its image, title and description. The clue's object
        // leaves the world.
        string screen = Run("click World/knife");

        Assert.Contains("Clues/Viewport/Content/0/Image: [knife]", screen);
        Assert.Contains("Clues/Image: [knife]", screen);
        Assert.Contains("Clues/Title: \"Нож для пиццы\"", screen);
        Assert.Contains("Clues/Description: \"Острый нож для пиццы", screen);
        Assert.DoesNotContain("World/knife", screen);
        // FoundClues keeps the keys of picked-up clues.
        Assert.Equal(new[] { "knife" }, State.FoundClues);
    }

    [Fact]
    public void TheInventoryOpensClosesAndSwitchesPages()
    {
        Run("key InventoryToggle");
        Assert.True(Shown("Container/Clues/Title"));

        Run("click DossierBookmark");
        Assert.True(Shown("Container/Dossier/Name"));
        // The bookmarks switch pages, so only one of Clues and Dossier is shown at a time.
        Assert.False(Shown("Container/Clues/Title"));

        Run("click CluesBookmark");
        Assert.True(Shown("Container/Clues/Title"));
        Assert.False(Shown("Container/Dossier/Name"));

        Run("click Inventory/Container/Close");
        Assert.False(Shown("Inventory"));

        // Pressing the toggle twice opens and then closes the inventory, so it ends hidden.
        Run("key InventoryToggle", "key InventoryToggle");
        Assert.False(Shown("Inventory"));
    }

    [Fact]
    public void CluesAreShownAndDraggedBetweenCells()
    {
        // The clues fill cells 0 and 1 in the order they are picked up.
        Run("click World/knife", "click World/receipt");
        string screen = Run("click Clues/Viewport/Content/0");
        Assert.Contains("Clues/Title: \"Нож для пиццы\"", screen);

        string iconWhileDragging = null;
        Player.Find("Clues/Viewport/Content/5").GetComponent<ClueCellUI>().OnCellDroppedOn += cell =>
            iconWhileDragging = Player.Find("MouseFollower/ClueCell/Image")?.GetComponent<Image>().sprite.name;
        // Dropping on an empty cell moves the clue and leaves cell 1 with no image.
        screen = Run("drag Content/1 Content/5");
        Assert.Equal("receipt", iconWhileDragging);
        Assert.False(Shown("MouseFollower"));
        Assert.Contains("Content/5/Image: [receipt]", screen);
        Assert.DoesNotContain("Content/1/Image", screen);

        // Dropping on a filled cell swaps the two clues: the knife goes to 5 and the receipt comes
        // back to 0.
        screen = Run("drag Content/0 Content/5");
        Assert.Contains("Content/5/Image: [knife]", screen);
        Assert.Contains("Content/0/Image: [receipt]", screen);
    }

    [Fact]
    public void TalkingToACharacterPlaysTheDialogue()
    {
        // Clicking the chef starts the talk and hides his world object while it runs. Starting the
        // talk already fills his dossier Name and Allergy, and each row of those fields ends in a
        // newline.
        string screen = Run("click World/chef");
        Assert.Contains("Dialogue/Panel/Name: \"Дэн\"", screen);
        Assert.Contains("Dialogue/Panel/Text: \"Добрый вечер.", screen);
        Assert.DoesNotContain("World/chef", screen);
        Assert.Equal("Марко Росси\n", Suspect("chef").Name.Text);
        Assert.Equal("- Ананасы\n", Suspect("chef").Allergy.Text);

        screen = Run("click Dialogue/Panel");
        Assert.Contains("Dialogue/Panel/Name: \"Марко Росси\"", screen);

        // The third click on the panel brings up the answer choices.
        screen = Run("click Dialogue/Panel", "click Dialogue/Panel");
        Assert.Contains("Answer1: \"Что вы делали этим вечером?\"", screen);

        screen = Run("click Answer1");
        Assert.Contains("Dialogue/Panel/Text: \"Весь вечер был на кухне.", screen);

        // Ending this branch hands over the photograph, so the inventory opens on it, the chef is
        // back in the world and the dialogue is hidden.
        screen = Run("click Dialogue/Panel", "click Dialogue/Panel");
        Assert.Contains("Clues/Title: \"Фотография\"", screen);
        Assert.Contains("World/chef: *", screen);
        Assert.False(Shown("Dialogue"));

        // The toggle first closes the inventory that the last talk opened. A second talk then
        // starts with a different line.
        screen = Run("key InventoryToggle", "click World/chef");
        Assert.Contains("Dialogue/Panel/Text: \"Что-нибудь ещё, детектив?", screen);

        // Close ends the talk at once, wherever it stands.
        screen = Run("click Dialogue/Close");
        Assert.Contains("World/chef: *", screen);
        Assert.False(Shown("Dialogue"));
    }

    [Fact]
    public void TheDossierShowsWhatIsLearnedOfASuspect()
    {
        // The Answer1 branch is the one that adds the kitchen testimony checked below.
        Run("click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click Answer1");
        Run("click Dialogue/Panel", "click Dialogue/Panel", "click DossierBookmark");
        string screen = Run("click Dossier/Viewport/Content/0");

        Assert.Contains("Dossier/Portrait: [chef]", screen);
        Assert.Contains("Dossier/Name: \"Марко Росси\\n\"", screen);
        Assert.Contains("Dossier/Age: \"- 42 года\\n\"", screen);
        Assert.Contains("Dossier/Occupation: \"Шеф-повар пиццерии\\n\"", screen);
        // The dossier view puts a label such as "Аллергия: " in front of the field's rows, while
        // the entry's own Allergy.Text holds only the rows.
        Assert.Contains("Dossier/Allergy: \"Аллергия: - Ананасы\\n\"", screen);
        // A field not yet learned shows only its label.
        Assert.Contains("Dossier/LikePizza: \"Любимая пицца: \"", screen);
        Assert.Contains("Dossier/Testimony: \"- Весь вечер провёл на кухне\\n\"", screen);
        Assert.False(Shown("Dossier/InterrogationMarker"));

        // The flag is set directly on the entry, and the page is then left and opened again so
        // that it is drawn from the changed entry.
        Suspect("chef").IsInterrogationAvailable = true;
        Run("click DossierBookmark", "click CluesBookmark", "click DossierBookmark");
        Assert.True(Shown("Dossier/InterrogationMarker"));
    }

    [Fact]
    public void AskingAboutAClueOrASuspectPlaysTheStatement()
    {
        // Each pickup opens the inventory, so the toggle closes it before the talks.
        Run("click World/knife", "click World/receipt", "key InventoryToggle");
        // The courier's talk is closed at once; starting it is enough to add her to the dossier.
        Run("click World/courier", "click Dialogue/Close");
        Run("click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel");

        // AskAboutClue opens the inventory in select mode. Clicking a cell then shows a Select
        // popup on it, and choosing the clue closes the inventory and plays the chef's statement
        // about it.
        string screen = Run("click AskAboutClue", "click Clues/Viewport/Content/0");
        Assert.Contains("Content/0/SelectPopup/Container/Select: \"Выбрать\" *", screen);
        screen = Run("click Content/0/SelectPopup/Container/Select");
        Assert.False(Shown("Inventory"));
        Assert.Contains("Dialogue/Panel/Text: \"Это мой нож.", screen);

        Run("click Dialogue/Panel", "click Dialogue/Panel", "click AskAboutSuspect", "click Dossier/Viewport/Content/0");
        screen = Run("click Content/0/SelectPopup/Container/Select");
        Assert.Contains("Dialogue/Panel/Text: \"Ольга привезла заказ", screen);

        // The receipt in cell 1 brings no statement: the answer choices come back and the dialogue
        // panel text is gone.
        Run("click Dialogue/Panel", "click Dialogue/Panel", "click AskAboutClue", "click Clues/Viewport/Content/1");
        screen = Run("click Content/1/SelectPopup/Container/Select");
        Assert.Contains("Answer0: \"Расскажите о себе ещё раз.\"", screen);
        Assert.DoesNotContain("Dialogue/Panel", screen);
    }

    [Fact]
    public void FindingBothContradictionsOpensTheInterrogation()
    {
        // The range drops the last four commands, so only the receipt against the allergy is
        // found. That gives one point, and the interrogation stays closed.
        string screen = Run(FindBothContradictions[..^4]);
        Assert.Contains("Dossier/Allergy: \"Аллергия: Чек противоречит этому пункту\"", screen);
        Assert.Equal(1, Suspect("chef").VariancesPoints);
        Assert.False(Suspect("chef").IsInterrogationAvailable);

        // The last four commands find the glove against the characteristic. The second point opens
        // the interrogation.
        screen = Run(FindBothContradictions[^4..]);
        Assert.Contains("Dossier/Characteristic: \"Перчатка противоречит этому пункту\"", screen);
        Assert.Equal(2, Suspect("chef").VariancesPoints);
        Assert.Contains("Dossier/InterrogationMarker: \"Допрос открыт\"", screen);
        Assert.True(GameScene.Instance.VarianceController.HaveAllVariancesFound("chef", Suspect("chef").FoundVariancesKeys.Count));

        // The range stops before the click on Interrogation, so the button is still on the screen
        // with its opened sprite.
        screen = Run(StartInterrogation[..^1]);
        Assert.Contains("Top/Interrogation: \"Допрос\" [InterrogationOpened] *", screen);
    }

    [Fact]
    public void TheInterrogationIsRecordedAndItsLiesAreCharged()
    {
        Run(FindBothContradictions);
        string screen = Run(StartInterrogation);
        Assert.Contains("Interrogation/Panel/Text: \"Марко, где вы были", screen);

        // This first set of answers has only Answer0 and Answer1.
        screen = Run("click Interrogation/Panel", "click Interrogation/Panel");
        Assert.Contains("Lower/Answer1: \"Что вы ели на ужин?\" *", screen);
        Assert.DoesNotContain("Lower/Answer2", screen);

        // The protocol starts its recorded lines at row 1, each written as speaker, colon, text.
        screen = Run("click Answer0", "click ProtocolButton");
        Assert.Contains("Protocol/Content/1: \"Марко Росси: На кухне.", screen);
        Assert.Contains("Protocol/Content/2: \"Марко Росси: Уверен.", screen);
        Run("click Protocol/Close");
        Assert.False(Shown("Protocol"));

        // Two more lines reopen the protocol by themselves, on Дэн's line and without Close. The
        // protocol stays like that while the lies are charged.
        screen = Run("click Interrogation/Panel", "click Interrogation/Panel");
        Assert.Contains("Protocol/Content/3: \"Дэн: Я всё записал.\"", screen);
        Assert.False(Shown("Protocol/Close"));

        // Row 0 takes no popup on a right-click. Row 1 does, and its text colour's green channel
        // becomes 127.5/255.
        Run("rclick Protocol/Content/0");
        Assert.False(Shown("SelectPopup"));
        Run("rclick Protocol/Content/1");
        Assert.Equal(127.5f / 255f, Text("Protocol/Content/1").color.g);
        // Charging row 1 with the knife in cell 0 is not accepted, and the row keeps its text.
        Run("click Protocol/Content/1/SelectPopup/Container/Select", "click Clues/Viewport/Content/0");
        screen = Run("click Content/0/SelectPopup/Container/Select");
        Assert.Contains("Protocol/Content/1: \"Марко Росси: На кухне.", screen);

        // The popup on row 1 is still open. Charging the row with the glove in cell 1 makes the
        // chef give in, and the next click rewrites the row as a lie in bold.
        Run("click Protocol/Content/1/SelectPopup/Container/Select");
        screen = Run("click Content/1/SelectPopup/Container/Select");
        Assert.Contains("Interrogation/Panel/Text: \"Ладно...", screen);
        screen = Run("click Interrogation/Panel");
        Assert.Contains("Protocol/Content/1: \"Марко Росси: Ложь: его перчатку нашли у чёрного хода.\"", screen);
        Assert.Equal(FontStyles.Bold, Text("Protocol/Content/1").fontStyle);

        // Row 2 charged with the knife moves the interrogation on to its next question.
        Run("rclick Protocol/Content/2", "click Protocol/Content/2/SelectPopup/Container/Select", "click Clues/Viewport/Content/0");
        Run("click Content/0/SelectPopup/Container/Select");
        screen = Run("click Interrogation/Panel");
        Assert.Contains("Interrogation/Panel/Text: \"Теперь расскажите", screen);

        // Two more clicks end the interrogation and bring the chef back into the world.
        screen = Run("click Interrogation/Panel", "click Interrogation/Panel");
        Assert.False(Shown("Interrogation"));
        Assert.Contains("World/chef: *", screen);
    }

    [Fact]
    public void TheSavedGameIsLoadedAtTheNextStartUntilItIsReset()
    {
        // The knife is moved to cell 4 before saving, so the load has to restore the cell as well
        // as the clue.
        Run("click World/knife", "drag Content/0 Content/4", "key InventoryToggle");
        Run("click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click Answer0", "click Dialogue/Close");
        // Save writes the state to this test's PlayerPrefs file.
        Run("click Save");

        // Start builds a new scene in the same directory, so it loads what was saved.
        Start();
        string screen = Player.Screen();
        Assert.DoesNotContain("World/knife", screen);
        screen = Run("key InventoryToggle");
        Assert.Contains("Clues/Viewport/Content/4/Image: [knife]", screen);
        Assert.Equal("Марко Росси\n", Suspect("chef").Name.Text);
        screen = Run("key InventoryToggle", "click World/chef");
        // Because of the saved Answer0 talk, the next talk opens with a different line.
        Assert.Contains("Dialogue/Panel/Text: \"Маргариту, конечно.", screen);

        // Reset clears the save, so the next start has the knife back in the world and no clue
        // data.
        Run("click Reset");
        Start();
        Assert.Contains("World/knife: *", Player.Screen());
        Assert.Empty(State.CluesData);
    }

    [Fact]
    public void TheDropdownSampleWritesBothValuesOnceTheChoiceIsMade()
    {
        // Clicking the button before any choice writes the error text.
        string screen = Run("click DropdownSample/Button");
        Assert.Contains("DropdownSample/Text: \"Error: Please make a selection\"", screen);

        // Each choose command sets a dropdown's index. The button then writes both values, the
        // first dropdown's before the second's.
        screen = Run("choose DropdownSample/Dropdown 2", "choose DropdownWithPlaceholder 1", "click DropdownSample/Button");
        Assert.Contains("DropdownSample/Text: \"Selected values:\\n2 - 1\"", screen);
    }
}
