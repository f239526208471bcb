using System;
using System.IO;
using System.Linq;
using Scrpts.Game_Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game in its own empty working folder, so Data/ never leaks.</summary>
public abstract class GameTest : IDisposable
{
    readonly string previousFolder = Environment.CurrentDirectory;
    protected readonly string Folder = Directory.CreateTempSubdirectory("game-test").FullName;
    protected StringWriter Output = new StringWriter();
    protected Session Session;

    protected GameTest(bool samples = false)
    {
        Environment.CurrentDirectory = Folder;
        Session = new Session(Output, samples);
    }

    public void Dispose()
    {
        Session.End();
        Environment.CurrentDirectory = previousFolder;
        Directory.Delete(Folder, true);
    }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands) Session.Run(command);
    }

    /// <summary>Quits, then starts the program again in the same folder.</summary>
    protected void Restart()
    {
        Session.End();
        Session = new Session(Output = new StringWriter());
    }

    protected static GameObject Find(string path) => Session.Find(path);

    protected static string Text(string path) => Find(path).GetComponent<TMP_Text>().text.Trim();

    protected static Image Image(string path) => Find(path).GetComponent<Image>();

    protected static PlayerData PlayerData => Player.Instance.Data;

    protected static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

    protected static bool HasPiece(string cell) => Find(cell).transform.childCount > 0;

    protected string Data(string file) => File.ReadAllText(Path.Combine(Folder, "Data", file));

    /// <summary>The level that the user makes: a red laser, a mirror at 45 degrees onto a red and a
    /// normal star, rewards 20, 30 and 20, gold lowered to 70, a mirror in the backpack and one priced 10
    /// in the shop. The beam runs right along row 10 and down column 8.</summary>
    protected void MakeLevel()
    {
        Run("click Editor", "wait 5",
            "drag Spawners/0/0 Grid/10/2", "drag Spawners/0/1 Grid/10/8", "drag Spawners/0/2 Grid/14/8",
            "drag Spawners/0/3 Grid/17/8", "drag Spawners/0/1 Backpack/0/0", "drag Spawners/0/1 Shop/0/0", "wait 3",
            "click Grid/10/8/0", "click DegreesUp", "click DegreesUp", "click DegreesUp", "wheel 1", "wait 3",
            "click RewardUp", "click RewardUp",
            "click Grid/14/8/0", "click RewardUp", "click RewardUp", "click RewardUp",
            "click Grid/17/8/0", "click RewardUp", "click RewardUp",
            "click Shop/0/0/0", "click PriceUp");
        for (int i = 0; i < 8; i++) Run("click GoldDown");
        Run("click Leave", "wait 3");
    }

    protected void PlayLevel()
    {
        MakeLevel();
        Run("click NewGame", "wait 20");
    }
}
