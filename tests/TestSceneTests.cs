/*
 * Tests the test character scene. Its own Play builds that scene and runs the commands through
 * GameTests.RunAll, and later Player.Run calls continue in the same scene. Cube reads the position
 * of the scene's single CCube.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The test character scene, played through the player's commands.</summary>
public class TestSceneTests
{
    private static string Play(params string[] commands)
    {
        Player.BuildTestScene();
        return GameTests.RunAll(commands);
    }

    private static Vector3 Cube => EngineLoop.FindAll<CCube>().Single().transform.position;

    [Fact]
    public void ThreeShotsDestroyATargetOfThreeHitPoints()
    {
        // One click shows one bullet, which is gone after a second. Three shots reduce the targets
        // from 3 to 2 and remove the target at x 0.
        Assert.EndsWith("bullets 1, targets 3", Play("key Mouse0"));
        Assert.EndsWith("bullets 0, targets 3", Player.Run("wait 1"));
        Player.Run("key Mouse0");
        Player.Run("wait 1");
        Player.Run("key Mouse0");
        Assert.EndsWith("bullets 0, targets 2", Player.Run("wait 1"));
        Assert.DoesNotContain(EngineLoop.FindAll<CDestructible>(), t => t.transform.position.x == 0);
    }

    [Fact]
    public void HeldKeysMoveAlongTheCameraAxes()
    {
        // Holding D for 0.25 s moves the cube past x 2 while y stays 0.5 and z stays 0. After
        // releasing D it is idle and does not move during 0.2 s.
        Assert.Contains("walking", Play("wait 0.1", "down D", "wait 0.25"));
        Vector3 moved = Cube;
        Assert.True(moved.x > 2 && moved.y == 0.5f && moved.z == 0);
        Assert.Contains("idle", Player.Run("up D"));
        moved = Cube;
        Player.Run("wait 0.2");
        Assert.Equal(moved, Cube);
    }

    [Fact]
    public void AJumpRisesAndLandsOnTheGround()
    {
        // The cube is above y 3 half a second into the jump and back idle at 0.5 after 1.5 s more.
        Assert.Contains("jumping", Play("wait 0.1", "key Space"));
        Player.Run("wait 0.5");
        Assert.True(Cube.y > 3);
        Assert.Contains("idle", Player.Run("wait 1.5"));
        Assert.Equal(0.5f, Cube.y);
    }

    [Fact]
    public void ABulletThatHitsNothingGoesAfterItsTimeToLive()
    {
        // The bullet is still there at 2.8 s and gone by 3.1 s.
        Play("wait 0.1", "down A", "wait 0.1", "up A", "key Mouse0");
        Assert.EndsWith("bullets 1, targets 3", Player.Run("wait 2.8"));
        Assert.EndsWith("bullets 0, targets 3", Player.Run("wait 0.3"));
    }
}
