/*
 * Drives a run to the boss wave and checks the LaserEyes boss's cycle: laser aim and sweep, the
 * stun, dash hits on its health, shurikens that pass it, contact damage while shielded, and the
 * score on its death. The constructor sets Waves.nextWave to 8 and clears the enemies every 0.2 s
 * until a LaserEyes exists, at most 80 tries or 16 s of game time. It then stops the waves and
 * moves the player to (-10, 1, -10), clear of the boss. xUnit builds a new instance for each test,
 * so every test starts from this fresh state.
 */
using UnityEngine;
using Xunit;
using State = LaserEyes.States;

public class BossTests : GameTest
{
    readonly LaserEyes boss;

    public BossTests()
    {
        StartRun();
        Waves.nextWave = 8;
        // If 80 tries pass with no boss, boss stays null and each test fails on its first use of
        // it.
        for (int i = 0; i < 80 && !Object.FindObjectOfType<LaserEyes>(); i++)
        {
            ClearEnemies();
            host.Wait(0.2f);
        }
        boss = Object.FindObjectOfType<LaserEyes>();
        StopWaves();
        Player.transform.position = new Vector3(-10, 1, -10);
    }

    /// <summary>
    /// Waits up to 10 s for the stun, puts the player 3 units on the boss's -x side, aims at the
    /// object named Boss and taps; the 0.2 s wait lets the dash reach the boss.
    /// </summary>
    void DashIntoTheBoss()
    {
        Until(() => boss.bossState == State.Vulnerable, 10);
        Player.transform.position = boss.transform.position - new Vector3(3, 0, 0);
        host.Run("point Boss");
        host.Run("tap");
        host.Wait(0.2f);
    }

    [Fact]
    public void TheBossTeleportsAimsSweepsItsLasersAndIsStunned()
    {
        Assert.True(Shown("BossHealthBar"));
        Until(() => boss.bossState == State.PreparingLasers, 2);
        // Each time it prepares its lasers, the boss is expected to stand at (10, 1, 0).
        Assert.Equal(new Vector3(10, 1, 0), boss.transform.position);
        Assert.True(boss.laserIndicator.activeSelf);
        Until(() => boss.bossState == State.ShootingLasers, 3);
        Assert.True(boss.leftEyeBeam.enabled && boss.rightEyeBeam.enabled && boss.laserCollider.enabled);
        // One frame lets the beams' end points move to 30 units along the boss's forward before
        // they are read.
        host.Frame();
        var end = boss.transform.position + boss.transform.forward * 30;
        Assert.True(Vector3.Distance(end, boss.leftEyeBeam.positions[1]) < 0.01f);
        Assert.True(Vector3.Distance(end, boss.rightEyeBeam.positions[1]) < 0.01f);
        Player.transform.position = boss.laserCollider.transform.position;
        host.Wait(0.1f);
        // Standing in the laser collider for 0.1 s takes life from 100 to 70, three times the cost
        // of touching the shielded boss.
        Assert.Equal(70, Game.PlayerLife);
        Until(() => boss.bossState == State.Vulnerable, 5);
        Assert.False(boss.bossShield.activeSelf);
        Assert.True(boss.stunnedIcon.activeSelf);
        Assert.False(boss.laserCollider.enabled);
    }

    [Fact]
    public void TheStunIconGoesOffWhenTheStunRunsOutAndIsOnForTheNextStun()
    {
        Until(() => boss.bossState == State.Vulnerable, 10);
        Until(() => boss.bossState == State.PreparingLasers, 6);
        Assert.False(boss.stunnedIcon.activeSelf);
        Until(() => boss.bossState == State.Vulnerable, 7);
        Assert.True(boss.stunnedIcon.activeSelf);
    }

    [Fact]
    public void ADashHitCostsOneHealthThenTheBossRecoversChasesAndMultiDashes()
    {
        DashIntoTheBoss();
        // One dash hit takes health from 4 to 3, and the health bar's slider shows the same 3.
        Assert.Equal(3, boss.bossHealth);
        Assert.Equal(State.Recovering, boss.bossState);
        Assert.Equal(PlayerBase.PlayerState.KnockedBack, Hero.currentState);
        Assert.Equal(3, boss.bossHealthBar.GetComponent<UnityEngine.UI.Slider>().value);
        Until(() => boss.bossState == State.Chasing, 3);
        Assert.False(boss.stunnedIcon.activeSelf);
        Player.transform.position = boss.transform.position + new Vector3(-10, 0, 0);
        var before = Vector3.Distance(boss.transform.position, Player.transform.position);
        host.Wait(0.5f);
        Assert.True(Vector3.Distance(boss.transform.position, Player.transform.position) < before - 1);
        Until(() => boss.bossState == State.MultiDash, 9);
    }

    [Fact]
    public void ShurikensPassTheBossAndDoItNoHarm()
    {
        Until(() => boss.bossState == State.PreparingLasers, 2);
        Player.transform.position = boss.transform.position - new Vector3(2.5f, 0, 0);
        // Spawns the fourth pickup of the PickupController on the player, 2.5 units from the boss;
        // afterwards 17 Shuriken objects are expected and the boss's health is still 4.
        Object.Instantiate(Object.FindObjectOfType<PickupController>().pickups[3], Player.transform.position, Quaternion.identity);
        host.Wait(0.3f);
        Assert.Equal(4, boss.bossHealth);
        Assert.Equal(17, Object.FindObjectsOfType<Shuriken>().Length);
    }

    [Fact]
    public void TouchingTheShieldedBossCostsTenLife()
    {
        Until(() => boss.bossState == State.PreparingLasers, 2);
        Player.transform.position = boss.transform.position + new Vector3(1, 0, 0);
        host.Wait(0.1f);
        Assert.Equal(90, Game.PlayerLife);
        Assert.Equal(4, boss.bossHealth);
    }

    [Fact]
    public void TheLastHitKillsTheBossAndAddsItsScore()
    {
        Game.PlayerScore = 50;
        boss.bossHealth = 1;
        DashIntoTheBoss();
        // Assert.False holds because a destroyed Object converts to false, just as it compares
        // equal to null.
        Assert.False(boss);
        // 50 already held plus the boss's 1000 gives 1050, shown on the score text and kept as
        // bossScore.
        Assert.Equal(1050, Game.PlayerScore);
        Assert.Equal("Score: 1050", Game.scoreText.text);
        Assert.Equal(1000, Game.scoreVars.bossScore);
    }
}
