using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

/// <summary>The menus and level 1, played through the player's commands.</summary>
public class GameTests
{
    /// <summary>
    /// Each expected screen lists its buttons in bracket form. While a level runs, the screen is
    /// Bar followed by one status line each for the level and time scale, the golem, the villagers
    /// left and the end door.
    /// </summary>
    public const string MainMenu = "buttons: [Start New Game] [Select Level] [Exit] [accelerate]";
    public const string Bar = "buttons: [mini] [restart] [accelerate]";
    public const string WinScreen = "buttons: [Main Menu] [Restart Level] [Next Level]";

    /// <summary>
    /// Each call builds the game scene again, so one test can start several fresh runs in a row. It
    /// returns the screen after the last command, or the starting screen when no command is given.
    /// </summary>
    public static string Play(params string[] commands)
    {
        Player.BuildGameScene();
        return RunAll(commands);
    }

    public static string RunAll(string[] commands)
    {
        string screen = Player.Screen();
        foreach (string command in commands) screen = Player.Run(command);
        return screen;
    }

    /// <summary>
    /// Single throws unless exactly one CGolem exists, so reading Golem also checks that a single
    /// level with its golem is loaded.
    /// </summary>
    public static CGolem Golem => EngineLoop.FindAll<CGolem>().Single();

    [Fact]
    public void StartShowsTheMainMenuOverTheBackdrop()
    {
        Assert.Equal(MainMenu, Play());
        Image backdrop = EngineLoop.FindAll<CMenuBackground>().Single().GetComponent<Image>();
        Assert.Equal(Color.white, backdrop.color);
    }

    [Fact]
    public void StartNewGameBuildsLevelOneAndPlacesTheCamera()
    {
        string screen = Play("click Start New Game");
        Assert.StartsWith(Bar + "\nlevel 1, time x1\ngolem (76.50, 0.00, 118.50) walking\nvillagers left 2\nend door (5,4) closed", screen);
        Assert.Equal(new Vector3(89, 11, 120.5f), Camera.main.transform.position);
        Assert.Equal(36, EngineLoop.FindAll<CBlock>().Count);
    }

    [Fact]
    public void LevelBuildsFromCellsAwayFromTheOriginAndWithOneFloorVariant()
    {
        // Resources caches each folder's prefabs, so these edits reach the level that Play builds,
        // and the finally block undoes them for later tests. Each row gains two leading "." cells,
        // which moves every painted cell two columns right: a cell at x = 3 goes to x = 5.
        // BlockFloor2 is also marked Blocked, so it stops counting as a floor.
        Tilemap level = Resources.LoadAll<Grid>("Levels")[0].GetComponentInChildren<Tilemap>();
        CBlock variant = Resources.LoadAll<CBlock>("Building").Single(b => b.name == "BlockFloor2");
        string[] rows = level.rows;
        level.rows = rows.Select(r => ". . " + r).ToArray();
        variant._type = BlockType.Blocked;
        try
        {
            Play("click Start New Game");
            Assert.Equal(36, EngineLoop.FindAll<CBlock>().Count);
            // The test has no assertion here. It passes as long as twenty Floor generations
            // succeed while one floor variant is marked Blocked.
            for (int i = 0; i < 20; i++) CBlockManager.Inst.generateBlock(BlockType.Floor, Vector3.zero);
        }
        finally
        {
            level.rows = rows;
            variant._type = BlockType.Floor;
        }
    }

    [Fact]
    public void SelectLevelLoadsOnlyUnlockedLevels()
    {
        string select = "buttons: [Main Menu] [Level 1] [Level 2 (disabled)] [Level 3 (disabled)]";
        Assert.Equal(select, Play("click Select Level"));
        // Clicking a disabled level leaves the level select screen as it was.
        Assert.Equal(select, Player.Run("click Level 2"));
        Assert.Contains("level 1, time x1", Player.Run("click Level 1"));

        Assert.Equal(MainMenu, Play("click Select Level", "click Main Menu"));
    }

    [Fact]
    public void UnlockAllOpensEveryLevel()
    {
        // On the main menu, "accelerate" unlocks every level.
        Assert.Equal("buttons: [Main Menu] [Level 1] [Level 2] [Level 3]", Play("click accelerate", "click Select Level"));
        Assert.Contains("level 3, time x1", Player.Run("click Level 3"));
    }

    [Fact]
    public void ExitQuits()
    {
        Assert.Equal("quit", Play("click Exit"));
    }

    [Fact]
    public void OptionsGoBackOrLeaveTheLevel()
    {
        Assert.StartsWith("buttons: [back] [Main Menu] [Level Select]\nlevel 1", Play("click Start New Game", "click mini"));
        Assert.StartsWith(Bar + "\nlevel 1", Player.Run("click back"));

        Assert.Equal(MainMenu, Play("click Start New Game", "click mini", "click Main Menu"));
        // Leaving a level through the options destroys its blocks as well as changing the screen.
        Assert.Empty(EngineLoop.FindAll<CBlock>());

        Assert.StartsWith("buttons: [Main Menu] [Level 1]", Play("click Start New Game", "click mini", "click Level Select"));
        Assert.Empty(EngineLoop.FindAll<CBlock>());
    }

    [Fact]
    public void RestartFromTheBarRebuildsTheLevel()
    {
        Assert.Contains("villagers left 1", Play("click Start New Game", "wait 1"));
        string screen = Player.Run("click restart");
        Assert.StartsWith(Bar + "\nlevel 1, time x1\ngolem (76.50, 0.00, 118.50) walking\nvillagers left 2", screen);
        Assert.Equal(36, EngineLoop.FindAll<CBlock>().Count);
    }

    [Fact]
    public void AccelerateDoublesTimeWhileHeld()
    {
        Assert.Contains("time x2", Play("click Start New Game", "hold accelerate"));
        float z = Golem.transform.position.z;
        Player.Run("wait 0.25");
        // At time x2, 0.25 s of waiting moves the golem 1.5 along z. That is 1.5 / (0.25 × 2) = 3
        // units per second of scaled time. The check is to 2 decimal places.
        Assert.Equal(z + 1.5f, Golem.transform.position.z, 2);
        Assert.Contains("time x1", Player.Run("release accelerate"));
    }

    [Fact]
    public void GolemTurnsAwayFromTheBlockedSideAtAWall()
    {
        Play("click Start New Game", "wait 2");
        Assert.Equal(121.5f, Golem.transform.position.z);
        Assert.True(Golem.transform.forward == Vector3.right);
    }

    [Fact]
    public void GolemTurnsToASideWhenBothAreOpen()
    {
        Play("click Start New Game");
        // Removing the wall cell at (75, 0, 121) leaves both sides open. The golem then turns to
        // one of them, and the check below only tests that its forward points along ±x, not which
        // way.
        UnityEngine.Object.Destroy(EngineLoop.FindAll<CWall>().Single(w => w.transform.position == new Vector3(75, 0, 121)).gameObject);
        Player.Run("wait 2");
        Assert.Equal(121.5f, Golem.transform.position.z);
        Assert.Equal(1, Math.Abs(Golem.transform.forward.x), 3);
    }

    [Fact]
    public void CollectingEveryVillagerOpensTheEndDoor()
    {
        Assert.Contains("villagers left 2\nend door (5,4) closed", Play("click Start New Game"));
        Assert.Contains("villagers left 1\nend door (5,4) closed", Player.Run("wait 0.4"));
        string screen = Player.Run("wait 2");
        Assert.StartsWith(Bar, screen);
        Assert.Contains("villagers left 0\nend door (5,4) open", screen);
    }

    [Fact]
    public void LeavingThroughTheEndDoorWinsAndUnlocksTheNextLevel()
    {
        // Four seconds is enough for the golem to collect both villagers and leave by the end
        // door. "time x0" shows the game is paused on the win screen.
        Assert.StartsWith(WinScreen + "\nlevel 1, time x0", Play("click Start New Game", "wait 4"));
        Assert.StartsWith(Bar + "\nlevel 1, time x1\ngolem (76.50, 0.00, 118.50) walking\nvillagers left 2", Player.Run("click Restart Level"));

        Assert.Equal("buttons: [Main Menu] [Level 1] [Level 2] [Level 3 (disabled)]", Play("click Start New Game", "wait 4", "click Main Menu", "click Select Level"));
    }

    [Fact]
    public void ReplayingAPassedLevelUnlocksNothingMore()
    {
        Play("click Start New Game", "wait 4", "click Restart Level", "wait 4");
        // Passing level 1 a second time leaves the unlocked count at 2. Only passing the highest
        // unlocked level raises it.
        Assert.Equal(2, CGameManager.Inst.getUnlockedLevels());

        Play("click accelerate", "click Select Level", "click Level 3", "wait 8");
        Assert.Equal(3, CGameManager.Inst.getUnlockedLevels());
    }

    [Fact]
    public void NoNextLevelLoadsPastTheLastOrALockedOne()
    {
        Play();
        // From the main menu, continueNextLevel moves the current level to 2 but builds no blocks,
        // because level 2 is still locked.
        CGameManager.Inst.continueNextLevel();
        Assert.Equal(2, CGameManager.Inst.getCurrentLevel());
        Assert.Empty(EngineLoop.FindAll<CBlock>());

        // After level 3, the last level, Next Level loads nothing. The screen keeps only the bar
        // with no status lines, and the time scale stays 0.
        Assert.Equal(Bar, Play("click accelerate", "click Select Level", "click Level 3", "wait 8", "click Next Level"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SpaceLogsTheCanvasSize()
    {
        Play();
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is restored in finally so that a failing command cannot leave later tests
        // writing into this log. The expected text matches the logged string exactly, spelling
        // included.
        Console.SetOut(log);
        try { Player.Run("key Space"); }
        finally { Console.SetOut(console); }
        Assert.Contains("Canvas Width: 800 & Heigth: 600", log.ToString());
    }
}
