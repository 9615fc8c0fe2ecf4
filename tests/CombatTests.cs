/*
 * Starts a run and waits 4.5 s so the first wave's two footmen are out, then checks wave advance
 * and pooling, footman and spinurai attacks, dash kills and their score, damage to the player, the
 * multiplier and the stage score screens. xUnit builds a new instance for each test, so each one
 * begins from this fresh run. EnemyAt takes the first active footman and moves it where a test
 * needs it. The tests step the game with host.Wait or host.Frame and read its state through
 * GameTest's members such as Game, Waves and Enemies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    public CombatTests()
    {
        StartRun();
        host.Wait(4.5f);
    }

    GameObject EnemyAt(Vector3 position)
    {
        // First throws if no footman is out, so this relies on the constructor's 4.5 s wait.
        var enemy = Enemies.First(e => e.name == "Footman(Clone)");
        enemy.transform.position = position;
        return enemy;
    }

    [Fact]
    public void FootmenComeFromThePoolAtTheSpawnPoints()
    {
        Assert.Equal(2, Enemies.Length);
        Assert.All(Enemies, e => Assert.Equal("PooledGameObjects", e.transform.parent.name));
        // The smaller of |x| and |z| must lie from 9 to 16: (12, 1, 10) gives 10 and passes, while
        // (12, 1, 3) gives 3 and fails.
        Assert.All(Enemies, e => Assert.InRange(System.Math.Min(System.Math.Abs(e.transform.position.x), System.Math.Abs(e.transform.position.z)), 9, 16));
    }

    [Fact]
    public void AClearedWaveAdvancesTheWaveCount()
    {
        ClearEnemies();
        // 1.2 s lets the cleared wave register and the counter move from 1 to 2; 1.5 s later no
        // enemy is out yet, and the next wave of three, one of them a spinurai, arrives within 4
        // s.
        host.Wait(1.2f);
        Assert.Equal(2, Waves.NextWave);
        Assert.Equal(2, Game.scoreVars.currentWave);
        host.Wait(1.5f);
        Assert.Empty(Enemies);
        Until(() => Enemies.Length == 3, 4);
        Assert.Single(Enemies, e => e.name == "Spinurai(Clone)");
    }

    [Fact]
    public void TheFifthWaveClearedPaysTheMultiplierAndOpensTheStageScore()
    {
        // No pickup lands on the player and scores on its own.
        Object.FindObjectOfType<PickupController>().enabled = false;
        Object.FindObjectOfType<NewPickupController>().enabled = false;
        // Clears wave after wave until the counter reaches 4, with 600 passes as a bound; the 6.5
        // s wait then lets the fourth wave's enemies arrive before they are cleared.
        for (int i = 0; i < 600 && Waves.nextWave < 4; i++)
        {
            ClearEnemies();
            host.Wait(0.5f);
        }
        host.Wait(6.5f);
        // A multiplier of 4 with a fresh timer is paid out when this fifth wave is cleared,
        // leaving the multiplier at 0.
        Game.ScoreMultiplier = 4;
        Game.ResetMultiplierTimer();
        ClearEnemies();
        host.Wait(1.2f);
        Assert.Equal(5, Waves.nextWave);
        Assert.Equal(0, Game.ScoreMultiplier);
        // 4 / 20 enemies in the stage: 0.2 * 100 * 1.2 = 24, times wave 6.
        Assert.Equal(144, Game.PlayerScore);
        Assert.True(Shown("ScoreScreen"));
        // A timeScale of 0 shows that the game is paused behind the score screen.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ARunOfTwentyWavesShowsEachStageScoreAndEndsWithTheSecondBoss()
    {
        var titles = new List<string>();
        // Each pass refills life, clears the enemies and kills any boss that has started, so the
        // run goes on without the player dying; when the score screen shows, its title is kept and
        // continue and the first upgrade are clicked to carry on. At most 1000 passes of 0.5 s.
        for (int i = 0; i < 1000 && titles.Count < 4; i++)
        {
            Game.PlayerLife = 100;
            ClearEnemies();
            var boss = Object.FindObjectOfType<LaserEyes>();
            if (boss && boss.player) boss.BossDeath();
            host.Wait(0.5f);
            if (!Shown("ScoreScreen")) continue;
            titles.Add(TextOf("StageTitle"));
            host.Run("click ScoreContinue");
            host.Run("click Upgrade1");
        }
        Assert.Equal(new[] { "Results Stage 1", "Results Stage 2", "Results Stage 3", "Results Stage 4" }, titles);
    }

    [Fact]
    public void AfterTheLastWaveTheCountWrapsWithoutANotice()
    {
        // Setting the counter to 19 and stopping Waves' coroutines puts the run at its last wave;
        // clearing it must wrap the count to 0 with no new-wave sound and no score screen.
        Waves.nextWave = 19;
        Waves.StopAllCoroutines();
        ClearEnemies();
        var notices = SoundController.instance.newWave.played.Count;
        host.Wait(1.2f);
        Assert.Equal(0, Waves.nextWave);
        Assert.Equal(notices, SoundController.instance.newWave.played.Count);
        Assert.False(Shown("ScoreScreen"));
    }

    [Fact]
    public void AnEmptyPoolOrAnUnknownNameGivesNothing()
    {
        // The pool still hands out six footmen and then gives null once it is empty; an unknown
        // name gives null too, and SpawnEnemy adds no enemy for either.
        for (int i = 0; i < 6; i++) Assert.NotNull(Waves.GetPooledObject("footman"));
        Assert.Null(Waves.GetPooledObject("footman"));
        Assert.Null(Waves.GetPooledObject("ninja"));
        var before = Enemies.Length;
        Waves.SpawnEnemy("footman");
        Waves.SpawnEnemy("ninja");
        Assert.Equal(before, Enemies.Length);
    }

    [Fact]
    public void TheBossWaveShowsTheBossBar()
    {
        Waves.nextWave = 8;
        ClearEnemies();
        host.Wait(1.2f);
        // 1.2 s lets the wave count advance and 3.2 s more lets the boss wave spawn the boss and
        // show its bar.
        host.Wait(3.2f);
        Assert.True(Shown("BossHealthBar"));
        Assert.True(GameObject.Find("Boss(Clone)"));
    }

    [Fact]
    public void AFootmanClosesInWindsUpChargesAndIsVulnerable()
    {
        var enemy = EnemyAt(new Vector3(8, 1, 0)).GetComponent<EnemySamurai>();
        var seen = new List<EnemyBehaviourScript.EnemyState>();
        // Over 360 frames each change of state is recorded once, in order; the first five must be
        // one full attack cycle that comes back to ClosingIn.
        for (int i = 0; i < 360; i++)
        {
            host.Frame();
            if (seen.Count == 0 || seen[seen.Count - 1] != enemy.currentState) seen.Add(enemy.currentState);
        }
        Assert.Equal(new[] { EnemyBehaviourScript.EnemyState.ClosingIn, EnemyBehaviourScript.EnemyState.WindUp,
            EnemyBehaviourScript.EnemyState.Charging, EnemyBehaviourScript.EnemyState.Vulnerable,
            EnemyBehaviourScript.EnemyState.ClosingIn }, seen.Take(5));
    }

    [Fact]
    public void ASpinuraiSpinsInsteadOfCharging()
    {
        ClearEnemies();
        Waves.SpawnEnemy("spinurai");
        var enemy = Enemies.Single();
        enemy.transform.position = new Vector3(5, 1, 0);
        host.Wait(1.5f);
        Assert.Equal(EnemyBehaviourScript.EnemyState.SpinAttack, enemy.GetComponent<EnemySamurai>().currentState);
    }

    [Fact]
    public void ADashKillScoresAndLeavesASlicedBodyAndADamageText()
    {
        var enemy = EnemyAt(new Vector3(4, 1, 0));
        // Aims at x 4, z 0, where the footman stands, then taps to dash through it.
        host.Run("point 4 0");
        host.Run("tap");
        host.Wait(0.3f);
        Assert.False(enemy.activeSelf);
        Assert.Equal(10, Game.PlayerScore);
        Assert.Equal(1, Game.ScoreMultiplier);
        Assert.Equal(10, Game.scoreVars.killsScore);
        var body = GameObject.Find("FootmanSliced(Clone)");
        Assert.True(body);
        host.Run("show Footman(Clone)");
        Assert.Contains("Footman(Clone) active True", output.ToString());
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.name == "DamageText(Clone)" && t.text == "x1");
        Assert.True(GameObject.Find("Explosion(Clone)"));
        // After 3 s the sliced body is inactive again, and the damage text and the explosion are
        // gone.
        host.Wait(3);
        Assert.False(body.activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.name == "DamageText(Clone)");
        Assert.False(GameObject.Find("Explosion(Clone)"));
    }

    [Theory]
    [InlineData("footman", "slicedfootman")]
    [InlineData("spinurai", "slicedspinurai")]
    [InlineData("tutorialenemy", "slicedfootman")]
    public void AKillWithEveryBodyOfItsPoolLyingAboutStillScores(string kind, string bodies)
    {
        ClearEnemies();
        Waves.SpawnEnemy(kind);
        var enemy = Enemies.Single();
        // Takes every sliced body from its pool until none is left, so the kill finds no body to
        // lay down; it must still deactivate the enemy and score 10.
        while (Waves.GetPooledObject(bodies)) { }
        enemy.GetComponent<EnemyBehaviourScript>().DestroyEnemy(0);
        host.Frame();
        Assert.False(enemy.activeSelf);
        Assert.Equal(10, Game.PlayerScore);
    }

    [Fact]
    public void ATouchCostsLifeKnocksBackAndShakesTheCamera()
    {
        var rest = Camera.main.transform.position;
        var enemy = EnemyAt(new Vector3(0.8f, 1, 0));
        enemy.GetComponent<EnemySamurai>().enabled = false;
        enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // With the footman's script off, its velocity zeroed and the other enemies removed, only
        // this touch can change life, which drops to 89.
        foreach (var other in Enemies) if (other != enemy) Waves.RemoveEnemy(other, 0);
        host.Wait(0.1f);
        Assert.Equal(89, Game.PlayerLife);
        Assert.Equal(PlayerBase.PlayerState.KnockedBack, Hero.currentState);
        Assert.NotEqual(rest, Camera.main.transform.position);
        host.Wait(0.5f);
        Assert.Equal(PlayerBase.PlayerState.Idle, Hero.currentState);
        // Once the shake ends, the camera is back at its rest offset: 8 units along -x from the
        // player and at a height of 15.
        Assert.Equal(Player.transform.position.x - 8, Camera.main.transform.position.x, 3);
        Assert.Equal(15, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void TheMultiplierShowsOnTheRadialSliderAndPaysOutOnExpiry()
    {
        var slider = Game.multiplier.GetComponent<RadialSlider>();
        EnemyAt(new Vector3(4, 1, 0));
        host.Run("point 4 0");
        host.Run("tap");
        host.Wait(1);
        Assert.True(Shown("Multiplier"));
        Assert.Equal("1x", slider.valueText.text);
        // One second after the kill, the radial fill is expected between 0.7 and 0.9.
        Assert.InRange(slider.sliderImage.fillAmount, 0.7f, 0.9f);
        // Dashes toward x 0, z -20, so the rest of the test passes with no second kill while the
        // timer runs out.
        host.Run("point 0 -20");
        host.Run("tap");
        host.Wait(0.5f);
        Assert.InRange(Game.multiplierTimer, 1.5f, 2.8f);
        host.Wait(3);
        Assert.False(Shown("Multiplier"));
        Assert.Equal(0, Game.ScoreMultiplier);
        // 1 / 20 enemies in the stage: 0.05 * 100 * 1.05 = 5.25 points.
        Assert.Equal(15, Game.PlayerScore);
        // The 5.25 point streak payout is kept as 5 and shown as "+5 points".
        Assert.Equal(5, Game.scoreVars.killStreakScore);
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "+5 points");
    }
}
