/*
 * Base of the tests: each test plays a fresh MainScene in the stand-in's player, in a directory of
 * its own, so that it has its own PlayerPrefs file.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    // Picks up the receipt and the glove, learns the chef's allergy and character in a talk, and
    // finds the two contradictions that open his interrogation; ends with the dossier open.
    protected static readonly string[] FindBothContradictions =
    {
        "click World/receipt", "click World/glove", "key InventoryToggle",
        "click World/chef", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Close",
        "key InventoryToggle", "click DossierBookmark",
        "rclick Dossier/Allergy", "click FindVariancePopup/Container/Find",
        "click Clues/Viewport/Content/0", "click Content/0/SelectPopup/Container/Select",
        "rclick Dossier/Characteristic", "click FindVariancePopup/Container/Find",
        "click Clues/Viewport/Content/1", "click Content/1/SelectPopup/Container/Select"
    };

    // Then talks to the chef again and starts his interrogation: its first line is on the screen.
    protected static readonly string[] StartInterrogation =
    {
        "click Inventory/Container/Close", "click World/chef",
        "click Dialogue/Panel", "click Dialogue/Panel", "click Dialogue/Panel", "click Top/Interrogation"
    };

    private readonly string previousDirectory = Directory.GetCurrentDirectory();
    private readonly string directory = Path.Combine(Path.GetTempPath(), "detective-test-" + Guid.NewGuid());

    protected GameTest()
    {
        Directory.CreateDirectory(directory);
        Directory.SetCurrentDirectory(directory);
        Start();
    }

    protected UnityPlayer Player { get; private set; }

    protected GameState State => Game.Instance.GameState;

    // A new start of the game, as when the program is started again.
    protected void Start()
    {
        Player = new UnityPlayer(MainScene.Build());
    }

    // Plays the commands and returns the last screen.
    protected string Run(params string[] commands)
    {
        string screen = Player.Screen();
        foreach (string command in commands)
        {
            screen = Player.Run(command);
        }
        return screen;
    }

    protected bool Shown(string path)
    {
        return Player.Find(path) != null;
    }

    protected TextMeshProUGUI Text(string path)
    {
        return Player.Find(path).GetComponent<TextMeshProUGUI>();
    }

    protected SuspectEntry Suspect(string key)
    {
        return GameScene.Instance.DossierController.GetEntryByKey(key);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(previousDirectory);
        Directory.Delete(directory, true);
    }
}
