/*
 * Drives the player with point, hold and tap commands in a started run with waves stopped, and
 * checks walking, dashing, walls and the camera. Travelled is the straight-line distance from (0,
 * 1, 0), so it only means something in tests that act from there.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    public PlayerTests()
    {
        StartRun();
        StopWaves();
    }

    static float Travelled => Vector3.Distance(Player.transform.position, new Vector3(0, 1, 0));

    [Fact]
    public void HoldingWalksTowardThePointerAtWalkingSpeed()
    {
        host.Run("point 10 0");
        host.Run("hold 0.5");
        // Walking speed 6, the default checked in RunTests, times 0.5 s gives about 3 along x.
        Assert.InRange(Player.transform.position.x, 2.6f, 3.2f);
        Assert.InRange(Player.transform.position.z, -0.1f, 0.1f);
        Assert.Equal(PlayerBase.PlayerState.Idle, Hero.currentState);
    }

    [Fact]
    public void ATapDashesUpToTheDashDistanceThenCoolsDown()
    {
        host.Run("point 0 15");
        host.Run("tap");
        Assert.Equal(PlayerBase.PlayerState.Dashing, Hero.currentState);
        Assert.True(Hero.dashInvulnerable);
        host.Wait(0.5f);
        Assert.Equal(PlayerBase.PlayerState.Idle, Hero.currentState);
        Assert.InRange(Travelled, 8, 8.6f);
        // A tap right after the dash ends does not dash, but after 0.6 s of cooldown it does.
        host.Run("tap");
        Assert.NotEqual(PlayerBase.PlayerState.Dashing, Hero.currentState);
        host.Wait(0.6f);
        host.Run("tap");
        Assert.Equal(PlayerBase.PlayerState.Dashing, Hero.currentState);
        // A tap during the dash ends it, and the cooldown follows.
        host.Run("tap");
        Assert.Equal(PlayerBase.PlayerState.Idle, Hero.currentState);
        Assert.False(Hero.dashInvulnerable);
        host.Run("tap");
        Assert.NotEqual(PlayerBase.PlayerState.Dashing, Hero.currentState);
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 8)]
    public void AShortTapDashesTheMinimumLengthOrWithoutVariableDashTheFullDistance(bool variableDash, float length)
    {
        Hero.variableDash = variableDash;
        host.Run("point 0.5 0");
        host.Run("tap");
        host.Wait(0.4f);
        // With variable dash, a tap 0.5 away yields the 2-unit minimum; without it, the dash
        // covers the full 8.
        Assert.InRange(Travelled, length, length + 0.6f);
    }

    [Fact]
    public void AWallEndsADash()
    {
        Player.transform.position = new Vector3(0, 1, 16);
        host.Run("point 0 30");
        host.Run("tap");
        host.Wait(0.5f);
        Assert.Equal(PlayerBase.PlayerState.Idle, Hero.currentState);
        // Dashing from z 16 toward z 30, the player stops between 19 and 20.5 instead of
        // travelling 8.
        Assert.InRange(Player.transform.position.z, 19, 20.5f);
    }

    [Fact]
    public void WalkingTowardAPointBeyondAWallStopsAtTheWall()
    {
        host.Run("point -25 0");
        host.Run("hold 4");
        Assert.InRange(Player.transform.position.x, -19.6f, -19.4f);
    }

    [Fact]
    public void TheCameraTrailsThePlayerAndStopsAtTheBounds()
    {
        var camera = Camera.main.transform;
        Player.transform.position = new Vector3(5, 1, 3);
        host.Frame();
        // With the player at (5, 1, 3), the camera is 8 back on x at height 15. At (18, 1, -18)
        // that would give (10, 15, -18), which the bounds clamp to (4, 15, -14).
        Assert.Equal(new Vector3(-3, 15, 3), camera.position);
        Player.transform.position = new Vector3(18, 1, -18);
        host.Frame();
        Assert.Equal(new Vector3(4, 15, -14), camera.position);
    }
}
