/*
 * Exercises the four pickup kinds and their spawning in a started run with waves stopped, since
 * the constructor runs before every test. Drop instantiates a prefab by index from
 * PickupController's list and lets one frame pass. WalkInto points the player at the pickup and
 * holds until it is gone, and FootmanAt spawns one footman and moves it. Judging by the assertions
 * after each, index 0 acts as health, 1 as invincibility, 2 as a time freeze and 3 as a shuriken
 * ring.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
    public PickupTests()
    {
        StartRun();
        StopWaves();
    }

    static GameObject[] Prefabs => Object.FindObjectOfType<PickupController>().pickups;

    GameObject Drop(int kind, Vector3 position)
    {
        var pickup = Object.Instantiate(Prefabs[kind], position, Quaternion.identity);
        host.Frame();
        return pickup;
    }

    void WalkInto(GameObject pickup)
    {
        host.Run($"point {pickup.transform.position.x} {pickup.transform.position.z}");
        // Passes once the pickup compares as destroyed, allowing 3 s.
        HoldUntil(() => !pickup, 3);
    }

    GameObject FootmanAt(Vector3 position)
    {
        Waves.SpawnEnemy("footman");
        // Single throws unless exactly one enemy exists, which is why the constructor stops waves
        // first.
        var enemy = Enemies.Single();
        enemy.transform.position = position;
        return enemy;
    }

    [Fact]
    public void PickupsAppearOverTimeEachPointWithItsOwnRateAndList()
    {
        var point1 = GameObject.Find("PickupPoint1").transform;
        var point2 = GameObject.Find("PickupPoint2").transform;
        // A range of 8, so pickups land up to 8 from their point.
        typeof(NewPickupController).GetField("rangeSqr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(Object.FindObjectOfType<NewPickupController>(), 64f);
        // The first pickup at point 1 arrives between 11.9 and 12.2 s. Point 2 has its own timer
        // and gets one child within a further 8.5 s.
        host.Wait(11.9f);
        Assert.Equal(0, point1.childCount);
        host.Wait(0.3f);
        Assert.Equal("HealthPickUp(Clone)", point1.GetChild(0).name);
        Until(() => point2.childCount == 1, 8.5f);
        var far = point2.GetChild(0).GetComponent<PickupBase>();
        Assert.All(new[] { point1, point2 }, p => Assert.InRange(Vector3.Distance(p.GetChild(0).position, p.position), 0, 8));
        Assert.Contains(far.name, Prefabs.Select(p => p.name + "(Clone)"));
        // After the player moves to (12, 1, 12), the point-2 pickup's offscreen indicator must be
        // active within 0.05 s.
        Player.transform.position = new Vector3(12, 1, 12);
        host.Wait(0.05f);
        Assert.True(far.offscreenIndicator.activeSelf);
        // An unparented pickup is one spawned away from both points, and it must land within 10 of
        // (0, 1, 0).
        Until(() => Object.FindObjectsOfType<PickupBase>().Any(p => p.transform.parent == null), 15);
        var middle = Object.FindObjectsOfType<PickupBase>().First(p => p.transform.parent == null);
        Assert.InRange(Vector3.Distance(middle.transform.position, new Vector3(0, 1, 0)), 0, 10);
        Assert.All(point1.GetComponentsInChildren<PickupBase>(), p => Assert.Equal("HealthPickUp(Clone)", p.name));
        host.Wait(15);
        // After 15 s more, the far pickup and its indicator are both destroyed, and Unity's
        // overloaded bool makes a destroyed object test false.
        Assert.False(far);
        Assert.False(far.offscreenIndicator);
    }

    [Fact]
    public void PickupsStillComeAfterARestart()
    {
        host.Run("key P");
        host.Run("click Restart");
        host.Wait(12.5f);
        Assert.Equal("HealthPickUp(Clone)", GameObject.Find("PickupPoint1").transform.GetChild(0).name);
    }

    [Fact]
    public void NoPickupsComeInBossWavesOrTheTutorial()
    {
        Waves.nextWave = 9;
        host.Wait(26);
        // This check only rules out unparented pickups, so point children may remain. The later
        // check, with the tutorial flag on, requires none at all.
        Assert.DoesNotContain(Object.FindObjectsOfType<PickupBase>(), p => p.transform.parent == null);
        TutorialController.Instance.tutorialActive = true;
        host.Wait(20);
        Assert.Empty(Object.FindObjectsOfType<PickupBase>());
    }

    [Fact]
    public void HealthAddsLifeUpToTheMaximum()
    {
        Game.PlayerLife = 50;
        // Health adds 20, so 50 becomes 70, while 90 would become 110 and is capped at 100.
        WalkInto(Drop(0, new Vector3(3, 1, 0)));
        Assert.Equal(70, Game.PlayerLife);
        Assert.True(SoundController.instance.pickUp.isPlaying);
        Game.PlayerLife = 90;
        WalkInto(Drop(0, new Vector3(-3, 1, 0)));
        Assert.Equal(100, Game.PlayerLife);
    }

    [Fact]
    public void AHealthUpgradeRaisesTheCapOfPickupsAndTheLifeBar()
    {
        host.Run("key Y");
        // Presses Y twice per pass until slot 1 reads Health, and the loop has no bound of its
        // own.
        while (TextOf("UpgradeTitle1") != "Health")
        {
            host.Run("key Y");
            host.Run("key Y");
        }
        host.Run("click Upgrade1");
        int max = Scenes.playerStats.maxHealth;
        // This range matches the 4.9 to 19.1 percent modifier range checked in ScreenTests,
        // applied to 100 and cast to int.
        Assert.InRange(max, 104, 119);
        Game.PlayerLife = max - 5;
        WalkInto(Drop(0, new Vector3(3, 1, 0)));
        Assert.Equal(max, Game.PlayerLife);
        Game.PlayerLife = max / 2;
        host.Frame();
        // Red is 1 minus life over max, and life is halved with integer division. For max 110, 55
        // of 110 gives red 0.5; for max 111, 55 of 111 gives about 0.505.
        Assert.Equal(1 - (float)(max / 2) / max, Game.fill.color.r, 3);
    }

    [Fact]
    public void InvincibilityKillsEnemiesOnContactForItsTime()
    {
        WalkInto(Drop(1, new Vector3(3, 1, 0)));
        Assert.True(Game.invincible);
        host.Frame();
        Assert.True(Player.transform.Find("Invincible effect").gameObject.activeSelf);
        // The footman is placed 0.5 to the player's side and must be gone within 0.1 s without the
        // player losing any life.
        var enemy = FootmanAt(Player.transform.position + new Vector3(0.5f, 0, 0));
        host.Wait(0.1f);
        Assert.False(enemy.activeSelf);
        Assert.Equal(100, Game.PlayerLife);
        host.Wait(5);
        Assert.False(Game.invincible);
        Assert.False(Player.transform.Find("Invincible effect").gameObject.activeSelf);
    }

    [Fact]
    public void TimeFreezeStopsEnemiesAndASlashKillsWhenTimeRunsAgain()
    {
        var enemy = FootmanAt(new Vector3(8, 1, 0));
        var grayscale = GameObject.Find("Grayscale");
        WalkInto(Drop(2, new Vector3(-3, 1, 0)));
        Assert.True(GameController.frozen);
        Assert.False(enemy.GetComponent<EnemySamurai>().enabled);
        var standing = enemy.transform.position;
        host.Wait(0.5f);
        // While frozen, the enemy's EnemySamurai is off and its position does not change over 0.5
        // s.
        Assert.Equal(standing, enemy.transform.position);
        Assert.True(grayscale.GetComponent<MeshRenderer>().enabled);
        Assert.True(grayscale.transform.localScale.x > 1);
        // Points 3 to the enemy's right and holds until its slash sprite shows. The enemy stays
        // alive until the freeze ends, then dies for 10 points.
        host.Run($"point {standing.x + 3} {standing.z}");
        HoldUntil(() => enemy.GetComponent<FreezeEnemy>().slashSprite.activeSelf, 3);
        Assert.True(enemy.activeSelf);
        Until(() => !GameController.frozen, 4);
        Assert.False(enemy.activeSelf);
        Assert.Equal(10, Game.PlayerScore);
        host.Wait(1);
        Assert.False(grayscale.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void ARestartDuringAFreezeStartsARunWhoseEnemiesMove()
    {
        WalkInto(Drop(2, new Vector3(-3, 1, 0)));
        host.Run("key P");
        host.Run("click Restart");
        // Waits up to 5 s for the new run's enemies, then 0.5 s more, and requires every
        // EnemySamurai to be enabled, so the freeze does not carry over the restart.
        Until(() => Enemies.Length > 0, 5);
        host.Wait(0.5f);
        Assert.All(Enemies, e => Assert.True(e.GetComponent<EnemySamurai>().enabled));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AFootmanFirstOutOfItsPoolDuringAFreezeDiesLikeAnyOther(bool byShuriken)
    {
        WalkInto(Drop(2, new Vector3(-3, 1, 0)));
        var enemy = FootmanAt(Player.transform.position + new Vector3(3, 0, 0));
        // A ring pickup dropped on the player is collected at once, so shurikens make the kill
        // instead of a slash.
        if (byShuriken) Drop(3, Player.transform.position);
        else
        {
            host.Run($"point {enemy.transform.position.x + 3} 0");
            HoldUntil(() => enemy.GetComponent<FreezeEnemy>().slashSprite.activeSelf, 3);
        }
        Until(() => !enemy.activeSelf, 4);
        Assert.Equal(10, Game.PlayerScore);
        Assert.True(GameObject.Find("FootmanSliced(Clone)"));
        Assert.True(GameObject.Find("DamageText(Clone)"));
    }

    [Fact]
    public void ShurikensFlyOutInARingKillEnemiesAndEndAtWalls()
    {
        WalkInto(Drop(3, new Vector3(3, 1, 0)));
        host.Frame();
        var shurikens = Object.FindObjectsOfType<Shuriken>();
        Assert.Equal(Enumerable.Range(0, 17), shurikens.Select(s => s.id).OrderBy(i => i));
        var directions = shurikens.Select(s => s.GetComponent<Rigidbody>().velocity.normalized).ToList();
        Assert.All(directions, d => Assert.Single(directions, o => Vector3.Distance(o, d) < 0.01f));
        // The footman sits 3 units along shuriken 0's flight path and must be dead within 0.3 s.
        var enemy = FootmanAt(shurikens[0].transform.position + shurikens[0].GetComponent<Rigidbody>().velocity.normalized * 3);
        host.Wait(0.3f);
        Assert.False(enemy.activeSelf);
        host.Wait(2);
        Assert.Empty(Object.FindObjectsOfType<Shuriken>());
    }

    [Fact]
    public void ARingReleasedBesideOneFootmanKillsItOnce()
    {
        FootmanAt(Player.transform.position + new Vector3(1.2f, 0, 0));
        Drop(3, Player.transform.position);
        host.Wait(0.3f);
        // Score 10, multiplier 1 and killsScore 10 show the kill was counted once, however many
        // shurikens touched the footman.
        Assert.Empty(Enemies);
        Assert.Equal(10, Game.PlayerScore);
        Assert.Equal(1, Game.ScoreMultiplier);
        Assert.Equal(10, Game.scoreVars.killsScore);
    }
}
