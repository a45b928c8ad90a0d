/*
 * Plays the sample game through GameStart's Load and Command as typed lines. It then checks the
 * screen text that Shown returns, the sounds played, the camera's place and the saved progress
 * file. The constructor points persistentDataPath at a fresh temporary folder for each test and
 * clears three static flags on Unlock, so no state carries from one test into the next; tests run
 * one at a time for the same reason. Run starts the game again from the file, while Then continues
 * the current one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the shipped sample game through the start, as a user types it.
public class GameTests
{
    /// <summary>
    /// Zooms on the first lock, turns dial 0 up once and dial 2 down twice, then tries the code;
    /// the tests rely on this being lock 0's right key.
    /// </summary>
    const string SolveLock0 = "click Lock0\nclick Lock0Dial0Up\nclick Lock0Dial2Down\nclick Lock0Dial2Down\npress Try To Unlock";

    public GameTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "lockboxes-test-" + Guid.NewGuid());
        Unlock.lockisUnlocking = Unlock.lockIsUnlocked = Unlock.lockisFalling = false;
    }

    static string Run(string commands)
    {
        GameStart.Load("Sample.xml");
        return Then(commands);
    }

    static string Then(string commands)
    {
        foreach (string line in commands.Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            GameStart.Command(line);
        }
        return GameStart.Shown();
    }

    // Each of the lines given with | between them is a whole line of the screen, and no line holds a hidden name.
    static void Shows(string shown, string lines, params string[] hidden)
    {
        // Each wanted line must equal a whole screen line, while a hidden name fails the test if
        // it appears anywhere in the text, even inside a longer line.
        Assert.All(lines.Split('|'), line => Assert.Contains(line, shown.Split('\n')));
        Assert.All(hidden, name => Assert.DoesNotContain(name, shown));
    }

    static void Save(params bool[] unlocked)
    {
        // Replaces the current record's flags. That record is in pastGames, so the save writes
        // them out and the next Run reads them back.
        Main.singleton.currentGameInfo.unlocked = unlocked;
        Main.singleton.SavePastGames();
    }

    static float CameraFrom(Vector3 place) => (Camera.main.transform.position - place).magnitude;

    [Fact]
    public void StartShowsTheFirstBox()
    {
        Shows(Run(""), "Sample|Lock0Text: # 1|Lock0Dial2: A|Lock1Text: # 2|Lock1Dial3: 0|Lock2Text: # 3|Lock2Dial1: A",
            "Lock0Dial3", "Lock3", "Lock4");
    }

    [Fact]
    public void BoxRulesEndAtDependentLockAndLastLockAndLeaveOutSolvedLocks()
    {
        Run("");
        // Marks only lock 1 solved, so the next start's box holds locks 0 and 2, stops before lock
        // 3 and leaves firstLock at 3.
        Save(false, true, false, false, false);
        Shows(Run(""), "Lock0Text: # 1|Lock2Text: # 3", "Lock1", "Lock3");
        Assert.Equal(3, Main.singleton.firstLock);

        // Loading Box directly builds the following box at once; the one wait frame then runs the
        // new scripts' Awake and Start.
        SceneManager.LoadScene("Box");
        Shows(Then("wait 1"), "Lock0Text: # 4|Lock1Text: # 5", "Lock2");
        Assert.Equal(5, Main.singleton.firstLock);
    }

    [Fact]
    public void ArrowsTurnDialsBothWaysAndWrapRound()
    {
        // Dial 0 wraps down from its first option to 9, and dial 1 goes up twice to C, giving the
        // code 9C; one more up on dial 0 wraps it back to A.
        Shows(Run("click Lock2\nclick Lock2Dial0Down\nclick Lock2Dial1Up\nclick Lock2Dial1Up"), "Lock2Dial0: 9|Lock2Dial1: C");
        Unlock unlock = GameObject.Find("Lock2").GetComponent<Unlock>();
        Assert.Equal("9C", unlock.getSelectedCode());
        Shows(Then("click Lock2Dial0Up"), "Lock2Dial0: A");
        Assert.Equal("AC", unlock.getSelectedCode());
    }

    [Fact]
    public void ZoomShowsOneLockWithItsButtonsAndGoBackUndoesIt()
    {
        Run("");
        Vector3 start = Camera.main.transform.position;
        Shows(Then("click Lock1\nwait 60"), "Lock1Text: # 2", "Lock0", "Lock2");
        // Lock1's slot sits at x = 1 × .3 − .6 = −.3 in the start's layout, and the camera is
        // expected within .01 of the point in front of it after 60 frames.
        Assert.True(CameraFrom(new Vector3(-.3f, .6f, -.5f - 1 / 7f)) < .01f);
        Assert.Equal(new[] { "[Go Back]", "[Try To Unlock]", "Lock #2", "Hint: One thousand and nine" }, GUI.drawn.Distinct());

        Shows(Then("press Go Back\nwait 60"), "Sample|Lock0Text: # 1|Lock2Text: # 3");
        Assert.True(CameraFrom(start) < .01f);
        Then("click Lock2");
        Assert.Equal(new[] { "[Go Back]", "[Try To Unlock]", "Lock #3" }, GUI.drawn.Distinct());
    }

    [Fact]
    public void WrongCodePlaysWrongSoundAndLockStays()
    {
        Shows(Run("click Lock0\npress Try To Unlock\nwait 100"), "Lock #1");
        Assert.Equal(new[] { "wrong" }, AudioSource.played);
        Assert.False(Main.singleton.currentGameInfo.unlocked[0]);
    }

    [Fact]
    public void RightCodeRaisesMechSavesAndDropsTheLock()
    {
        Run(SolveLock0);
        Assert.Equal(new[] { "open lock" }, AudioSource.played);
        Then("wait 19");
        // After 19 more frames the mech is expected 1/60 above the slot's height of .5.
        Assert.Equal(.5f + 1 / 60f, GameObject.Find("Lock0Mech").transform.position.y, 4);
        // XmlSerializer writes each bool of the array as a boolean element, so this finds a saved
        // true flag.
        Assert.Contains("<boolean>true</boolean>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "pastGames.xml")));
        Assert.DoesNotContain("[Go Back]", Then("click Lock1"));
        // Waits up to 120 frames, one at a time, until the falling sound has played, so the later
        // waits count from that frame.
        for (int i = 0; i < 120 && !AudioSource.played.Contains("falling"); i++)
        {
            Then("wait 1");
        }
        Shows(Then("wait 59"), "Lock0Text: # 1");
        Shows(Then("click Lock1"), "Sample", "Lock0", "[Go Back]");
        Assert.True(CameraFrom(new Vector3(0, 1, -2)) < .01f);
        Shows(Then("click Lock1"), "[Go Back]");
    }

    [Fact]
    public void StartingAgainLeavesOutSolvedLocks()
    {
        Run(SolveLock0 + "\nwait 200");
        Shows(Run(""), "Lock1Text: # 2", "Lock0");
    }

    [Fact]
    public void PlayingTheFirstBoxBringsTheSecond()
    {
        Run(SolveLock0 + "\nwait 150\nclick Lock1\nclick Lock1Dial0Up\nclick Lock1Dial3Down\npress Try To Unlock\nwait 150"
            + "\nclick Lock2\nclick Lock2Dial1Down\npress Try To Unlock\nwait 120");
        // The lid is still rising after the third lock's wait, and 60 more frames bring the next
        // box with locks 4 and 5.
        Assert.True(Main.singleton.switchingBoxes);
        Shows(Then("wait 60"), "Sample|Lock0Text: # 4|Lock0Dial1: 0|Lock1Text: # 5|Lock1Dial0: A", "Lock2");
        Assert.False(Main.singleton.switchingBoxes);
    }

    [Fact]
    public void SolvedBoxOpensAtOnceAndTheLastLockLeavesTheBoxOpen()
    {
        Run("");
        // Only the fifth lock is left, so the saved box opens at once and then gives way to a box
        // holding just that lock. Solving it raises the new lid by 60 frames × 1/60 = 1.
        Save(true, true, true, true, false);
        Shows(Run("wait 60"), "Lock1Text: # 5", "Lock0", "Lock2");
        Then("click Lock1\nclick Lock1Dial0Up\npress Try To Unlock\nwait 300");
        Assert.Null(GameObject.Find("Lock1"));
        Assert.Equal(1, GameObject.Find("Lid").transform.position.y, 3);
    }

    [Fact]
    public void EscapeHidesTheZoomedLockAndStopsClicksUntilCancel()
    {
        Run("click Lock0");
        Vector3 moving = Camera.main.transform.position;
        // While the quit buttons show, the dial click and the second zoom click change nothing,
        // and the camera stays put for 30 frames.
        Shows(Then("key Escape\nclick Lock0Dial0Up\nclick Lock0\nwait 30"), "[Quit]|[Cancel]|Lock0Dial0: A", "Go Back", "Lock #1");
        Assert.Equal(0, CameraFrom(moving));
        Shows(Then("press Cancel"), "[Go Back]|[Try To Unlock]|Lock #1", "Quit");
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Console.SetIn(new StringReader("key Escape\npress Quit\npress Cancel"));
        // Runs the program's top-level code with the sample as its argument. Quit sets the flag
        // that ends the read loop, so the third line is left unread.
        typeof(GameStart).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "Sample.xml" } });
        Assert.Equal("press Cancel", Console.ReadLine());
    }
}
