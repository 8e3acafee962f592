/*
 * Tests of the rules, branches and error paths that the jobs rest on.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Each test starts a fresh game and checks one rule through the screen and the game state.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ADossierFieldListsItsRowsAndNeverMovesDownItsStatusOrder()
    {
        Run("click World/knife", "key InventoryToggle");
        // The Answer0 branch fills Hobbies with two rows, one per line.
        Run("click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click Answer0");
        Assert.Equal("- Рыбалка\n- Игра на гитаре\n", Suspect("chef").Hobbies.Text);

        Run("click Dialogue/Close", "key InventoryToggle", "click DossierBookmark", "rclick Dossier/Hobbies");
        // The knife is offered as the contradiction to Hobbies. That only rewrites the field's
        // text; it adds no point and no key.
        string screen = Run("click FindVariancePopup/Container/Find", "click Content/0/SelectPopup/Container/Select");
        Assert.Contains("Dossier/Hobbies: \"Нож для пиццы противоречит этому пункту\"", screen);
        Assert.Equal(0, Suspect("chef").VariancesPoints);
        Assert.Empty(Suspect("chef").FoundVariancesKeys);

        // A new talk with the chef, which could refill Hobbies, leaves its FromVariance status and
        // its text in place.
        Run("click Inventory/Container/Close", "click World/chef");
        Assert.Equal(FieldStatus.FromVariance, Suspect("chef").Hobbies.Status);
        Assert.Equal("Нож для пиццы противоречит этому пункту", Suspect("chef").Hobbies.Text);
    }

    [Fact]
    public void AContradictionIsCountedOnce()
    {
        Run(FindBothContradictions[..^4]);
        // The allergy contradiction is found a second time with the same receipt, and it adds
        // neither a point nor a key.
        Run("rclick Dossier/Allergy", "click FindVariancePopup/Container/Find");
        Run("click Clues/Viewport/Content/0", "click Content/0/SelectPopup/Container/Select");

        Assert.Equal(1, Suspect("chef").VariancesPoints);
        Assert.Single(Suspect("chef").FoundVariancesKeys);
    }

    [Fact]
    public void ARightClickOnAnEmptyFieldShowsNoPopup()
    {
        // A talk closed at once leaves LikePizza empty, and an empty field takes no popup.
        Run("click World/chef", "click Dialogue/Close", "key InventoryToggle", "click DossierBookmark");
        Run("rclick Dossier/LikePizza");

        Assert.False(Shown("FindVariancePopup"));
    }

    [Fact]
    public void AClueHeldAlreadyOrFindingNoFreeCellStaysInTheWorld()
    {
        CluesController cluesController = GameScene.Instance.CluesController;
        // The knife is added directly before it is clicked. Clicking a clue that is already held
        // leaves it in the world and adds no second entry.
        cluesController.AddClue("knife", 1);
        Assert.Contains("World/knife: *", Run("click World/knife"));
        Assert.Single(State.CluesData);

        // Nine more clues bring the count to ten, which the test takes as a full inventory. The
        // receipt then finds no free cell: it stays in the world and is not recorded as found.
        for (int i = 1; i < 10; i++)
        {
            cluesController.AddClue("clue" + i, 1);
        }
        string screen = Run("click World/receipt");
        Assert.Contains("World/receipt: *", screen);
        Assert.Equal(10, State.CluesData.Count);
        Assert.DoesNotContain("receipt", State.FoundClues);
    }

    [Fact]
    public void ClosingTheInventoryEndsItsSelectMode()
    {
        Run("click World/knife", "key InventoryToggle");
        // AskAboutClue turns on select mode, which shows a Select popup.
        Run("click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click AskAboutClue");
        Assert.True(Shown("SelectPopup"));

        // Closing and reopening the inventory puts it back in Default mode, with no popup left.
        Run("click Inventory/Container/Close", "key InventoryToggle");
        Assert.Equal(ClueSelectMode.Default, GameScene.Instance.CluesController.SelectMode);
        Assert.False(Shown("SelectPopup"));
    }

    [Fact]
    public void AClosedInterrogationKeepsTheTalkAndNoThresholdRowKeepsItClosed()
    {
        // Without the contradictions, the Interrogation button shows its closed sprite and no
        // interrogation window opens.
        string screen = Run("click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click Top/Interrogation");

        Assert.Contains("Top/Interrogation: \"Допрос\" [InterrogationClosed] *", screen);
        Assert.False(Shown("Canvas/Interrogation"));
        // The courier gets no interrogation even with 100 points, the case the test name ties to
        // having no threshold row.
        Assert.False(GameScene.Instance.VarianceController.IsCharacterInterrogationAvailable("courier", 100));
    }

    [Fact]
    public void AnInterrogationBlockTakesNoAnswersOfABlockWhoseNumberBeginsWithItsOwn()
    {
        Run(FindBothContradictions);
        Run(StartInterrogation);
        string[] rows = Game.Instance.InterrogationsDataFile;
        // The data rows are replaced through reflection on the running Game, so the blocks read
        // after this point see the extra row. Its answer number 10 begins with the digits of a
        // shorter block number, which a plain prefix match would take in.
        typeof(Game).GetProperty("InterrogationsDataFile").SetValue(Game.Instance, rows.Append("chef_interrogationBlock_0_answer_10_0_text;Десятый вопрос").ToArray());
        // The run goes through the answers up to Дэн's record line, and no screen on the way may
        // show the extra answer.
        string screen = Run("click Interrogation/Panel", "click Interrogation/Panel", "click Answer0", "click Interrogation/Panel", "click Interrogation/Panel");

        Assert.DoesNotContain("Десятый вопрос", screen);
        Assert.Contains("Protocol/Content/3: \"Дэн: Я всё записал.\"", screen);
    }

    [Fact]
    public void ReopeningTheProtocolShowsEachRecordedLineOnce()
    {
        Run(FindBothContradictions);
        Run(StartInterrogation);
        // The protocol is opened, closed and opened again after one recorded line.
        Run("click Interrogation/Panel", "click ProtocolButton", "click Protocol/Close", "click ProtocolButton");

        // Two children, row 0 and the one recorded line, show that reopening adds no copies.
        Assert.Equal(2, Player.Find("Protocol/Content").transform.childCount);
    }
}
