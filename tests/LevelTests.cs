/*
 * Tests levels 2 and 3 by playing command strings (clicks, world-space taps, waits) through the
 * shared Play and Player.Run helpers. They assert on the returned screen text or on component
 * state found with EngineLoop.FindAll. Each test starts a fresh game with Play or Level, and later
 * Player.Run calls continue that same session, so every step depends on the state left by the ones
 * before it. Some tests change the level directly, by spawning blocks through CBlockManager or by
 * placing the golem, and then let the game run with wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>Doors, holes, boulders, frames and falling walls in levels 2 and 3, played through the
/// player's commands.</summary>
public class LevelTests
{
    /// <summary>
    /// Only matched as a prefix, so the level and golem lines that follow it are checked
    /// separately.
    /// </summary>
    private const string LoseScreen = "buttons: [Main Menu] [Change Level] [Restart Level]";
    /// <summary>
    /// The two tap points for door (1,6) differ only in height. The tests tap 0.9 while the screen
    /// reads the door closed and 2 while it reads open.
    /// </summary>
    private const string DoorClosed = "75.5 0.9 122.5", DoorOpen = "75.5 2 122.5";

    /// <summary>
    /// Runs accelerate, Select Level and Level n as one Play call, followed by the given commands,
    /// and returns the screen after the last command.
    /// </summary>
    private static string Level(int level, params string[] commands) =>
        Play(new[] { "click accelerate", "click Select Level", "click Level " + level }.Concat(commands).ToArray());

    /// <summary>
    /// Single throws unless exactly one boulder has this exact x, so callers pass the whole-number
    /// x the boulder currently has.
    /// </summary>
    private static CBoulder Boulder(float x) => EngineLoop.FindAll<CBoulder>().Single(b => b.transform.position.x == x);

    [Fact]
    public void NextLevelOnTheWinScreenLoadsLevelTwo()
    {
        // The test relies on four seconds being enough for the first level to reach the win
        // screen, so that Next Level is there to click.
        string screen = Play("click Start New Game", "wait 4", "click Next Level");
        Assert.StartsWith(Bar + "\nlevel 2, time x1", screen);
        Assert.EndsWith("villagers left 2\ndoor (1,6) closed\nend door (5,7) closed", screen);
    }

    [Fact]
    public void ClickedDoorLetsTheGolemThroughToTheWin()
    {
        // Each tap on the door flips it: closed, open, closed, open. A tap on another tile leaves
        // it open, and the end door stays closed throughout.
        Assert.EndsWith("door (1,6) open\nend door (5,7) closed", Level(2, "tap " + DoorClosed));
        Assert.EndsWith("door (1,6) closed\nend door (5,7) closed", Player.Run("tap " + DoorOpen));
        Assert.EndsWith("door (1,6) open\nend door (5,7) closed", Player.Run("tap " + DoorClosed));
        Assert.EndsWith("door (1,6) open\nend door (5,7) closed", Player.Run("tap 79.5 0.5 123.5"));

        // After 1.6 s the golem's z is between 122 and 123, at the door's row, and a tap now
        // leaves the door open.
        Player.Run("wait 1.6");
        Assert.InRange(Golem.transform.position.z, 122, 123);
        Assert.EndsWith("door (1,6) open\nend door (5,7) closed", Player.Run("tap " + DoorOpen));

        // The screen read after the next tap shows the end door open as well.
        Assert.StartsWith(WinScreen + "\nlevel 2, time x0", Player.Run("wait 3"));
        Assert.EndsWith("door (1,6) open\nend door (5,7) open", Player.Run("tap " + DoorOpen));
    }

    [Fact]
    public void WithTheDoorClosedTheGolemFallsIntoTheHole()
    {
        // With no taps the golem ends at y -1 and is lost. Restart puts it back walking at (75.5,
        // 0, 117.5) at time x1.
        string screen = Level(2, "wait 6");
        Assert.StartsWith(LoseScreen + "\nlevel 2, time x0\ngolem (77.50, -1.00, 121.50) lost", screen);
        Assert.StartsWith(Bar + "\nlevel 2, time x1\ngolem (75.50, 0.00, 117.50) walking", Player.Run("click Restart Level"));

        // Leaving through Change Level must destroy every CBlock of the level.
        Assert.StartsWith("buttons: [Main Menu] [Level 1]", Level(2, "wait 6", "click Change Level"));
        Assert.Empty(EngineLoop.FindAll<CBlock>());
    }

    [Fact]
    public void PushedBoulderFillsTheHoleAndTheGolemWalksOver()
    {
        Assert.Contains("pushing", Level(3, "wait 1"));
        // Three seconds later the boulder at x 88 rests at y -1, z 122, and the collider over the
        // hole is disabled.
        Player.Run("wait 3");
        CBoulder boulder = Boulder(88);
        Assert.True(boulder.transform.position == new Vector3(88, -1, 122));
        Assert.False(EngineLoop.FindAll<COverHole>().Single().GetComponent<BoxCollider>().enabled);
        Assert.StartsWith(WinScreen + "\nlevel 3, time x0", Player.Run("wait 5"));
    }

    [Fact]
    public void BoulderAlreadyOverItsHoleSinks()
    {
        Level(3);
        // Skips the push and calls fallingBoulder directly with the position of the boulder's
        // first child transform.
        CBoulder boulder = Boulder(88).getBoulderLeaveGolem(Golem);
        boulder.fallingBoulder(boulder.transform.Cast<Transform>().First().position);
        Player.Run("wait 1.1");
        Assert.Equal(CBoulder.STATE_FALLING, boulder.getState());
    }

    [Fact]
    public void FallingWallTurnsSolidAndBrokenOnceTheGolemLeavesIt()
    {
        // Half a second in, the wall is still a trigger and its CRoto mesh is hidden.
        Level(3, "wait 0.5");
        CFallingWall wall = EngineLoop.FindAll<CFallingWall>().Single();
        Assert.True(wall.GetComponent<BoxCollider>().isTrigger);
        Assert.False(wall.GetComponentInChildren<CRoto>().GetComponentInChildren<MeshRenderer>().enabled);

        // Six seconds later it blocks, its CRoto mesh shows and its CSano mesh is hidden.
        Player.Run("wait 6");
        Assert.False(wall.GetComponent<BoxCollider>().isTrigger);
        Assert.True(wall.GetComponentInChildren<CRoto>().GetComponentInChildren<MeshRenderer>().enabled);
        Assert.False(wall.GetComponentInChildren<CSano>().GetComponentInChildren<MeshRenderer>().enabled);
    }

    [Fact]
    public void FrameTurnsSolidBesideABoulderThatCannotMove()
    {
        Level(3);
        // Picks the one frame object that has a CFrame above it.
        CFrameObject frame = EngineLoop.FindAll<CFrameObject>().Single(f => f.GetComponentInParent<CFrame>() != null);
        Assert.True(frame.GetComponent<BoxCollider>().isTrigger);

        // A wall spawned at (90, 0, 123) makes the frame non-trigger within a single 0.1 s wait.
        CBlockManager.Inst.generateBlock(BlockType.Wall, new Vector3(90, 0, 123));
        Player.Run("wait 0.1");
        Assert.False(frame.GetComponent<BoxCollider>().isTrigger);
    }

    [Fact]
    public void PushedBoulderStopsAtAWallAndTheGolemTurnsBack()
    {
        Play("click Start New Game");
        // Level 1 with a blocked tile spawned at (76, 0, 120).
        CBlockManager.Inst.generateBlock(BlockType.Blocked, new Vector3(76, 0, 120));
        Assert.Contains("pushing", Player.Run("wait 0.3"));
        Player.Run("wait 1.7");
        CBoulder boulder = Boulder(76);
        Assert.Equal(CBoulder.STATE_IDLE, boulder.getState());
        // The boulder stops idle between z 121.4 and 121.5, and the golem ends facing -z to three
        // decimals.
        Assert.InRange(boulder.transform.position.z, 121.4f, 121.5f);
        Assert.Equal(-1, Golem.transform.forward.z, 3);
    }

    [Fact]
    public void GolemPushingIntoAFrameFromItsRightIsMovedBackToThatSide()
    {
        Play("click Start New Game");
        // The end door is removed, and a frame is spawned at x 78 with a blocked tile right of it
        // at x 79.
        UnityEngine.Object.Destroy(EngineLoop.FindAll<CEndDoorBlock>().Single().gameObject);
        CBlockManager.Inst.generateBlock(BlockType.Frame, new Vector3(78, 0, 121));
        CBlockManager.Inst.generateBlock(BlockType.Blocked, new Vector3(79, 0, 121));
        Player.Run("wait 0.02");
        // Yaw -90 points the golem toward -x, so from x 80.5 it walks into the blocked tile and
        // frame from their right.
        Golem.transform.position = new Vector3(80.5f, 0, 121.55f);
        Golem.transform.rotation = Quaternion.Euler(0, -90, 0);
        Golem.setState(CGolem.STATE_WALKING);
        Assert.Contains("pushing", Player.Run("wait 1.6"));
        Player.Run("wait 0.5");
        // After pushing, the golem ends between x 79 and 80, back on the right-hand side.
        Assert.InRange(Golem.transform.position.x, 79, 80);
    }
}
