/*
 * Plays the tutorial from its start and checks that restarting leaves it. ClickAway waits up to 3
 * s for a panel, lets 0.6 s pass, then requires a single tap to hide it. The full test chains
 * ClickAway between the movement, dash, pickup and multiplier steps in the order the tutorial
 * shows them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static TutorialController Tutorial => TutorialController.Instance;
    static GameObject TutorialEnemy => Enemies.FirstOrDefault(e => e.name == "TutorialEnemy(Clone)");

    void ClickAway(string panel)
    {
        Until(() => Shown(panel), 3);
        host.Wait(0.6f);
        host.Run("tap");
        Assert.False(Shown(panel));
    }

    [Theory]
    [InlineData("Restart")]
    [InlineData("Retry")]
    public void RestartingATutorialRunStartsTheWavesWithoutIt(string button)
    {
        StartRun("Tutorial");
        if (button == "Restart") host.Run("key P");
        else Game.PlayerLife = 0;
        host.Wait(0.1f);
        host.Run("click " + button);
        // After the click and one tap, 4.5 s must be enough for enemies to appear with the
        // tutorial off.
        host.Run("tap");
        host.Wait(4.5f);
        Assert.False(Tutorial.tutorialActive);
        Assert.False(Shown("MoveToGoal") || Shown("Goal"));
        Assert.NotEmpty(Enemies);
    }

    [Fact]
    public void TheTutorialRunsThroughEveryStepAndThenTheWavesStart()
    {
        StartRun("Tutorial");
        Assert.False(Hero.canWalk || Hero.canDash);
        ClickAway("MoveToGoal");
        Assert.True(Hero.canWalk);
        host.Run("hold 0.1");
        host.Run("point Goal");
        host.Run("hold 1.5");
        Assert.False(GameObject.Find("Goal"));
        Assert.True(TutorialEnemy);
        Assert.False(Hero.canWalk);

        // Waits up to 15 s for life to fall to exactly 90, after which the enemy is frozen and the
        // dash panel follows.
        Until(() => Game.PlayerLife == 90, 15);
        var enemy = TutorialEnemy;
        Assert.True(enemy.GetComponent<TutorialSamuraiFrozen>().frozen);
        host.Run("point TutorialEnemy");
        ClickAway("Dash");
        Until(() => !enemy.activeSelf, 2);
        Assert.True(Tutorial.phase2Done);

        host.Run("point HealthPickUpTutorial");
        ClickAway("HealthPickUp");
        host.Run("hold 0.1");
        // Life is set to 70 so that the pickup's 20 gives a checkable 90.
        Game.PlayerLife = 70;
        HoldUntil(() => !GameObject.Find("HealthPickUpTutorial"), 5);
        Assert.Equal(90, Game.PlayerLife);

        foreach (var panel in new[] { "GoodJob", "MultiplierTutorialOne", "MultiplierTutorialTwo", "MultiplierTutorialThree", "MultiplierTutorialFour" })
        {
            ClickAway(panel);
        }
        Until(() => TutorialEnemy, 1);
        // Makes up to 12 approach-and-tap attempts to raise the multiplier to 3, waiting 0.4 s
        // after each tap.
        for (int i = 0; i < 12 && Game.ScoreMultiplier < 3; i++)
        {
            host.Run("point TutorialEnemy");
            HoldUntil(() => Vector3.Distance(TutorialEnemy.transform.position, Player.transform.position) < 5, 5);
            host.Run("tap");
            host.Wait(0.4f);
        }
        Assert.Equal(3, Game.ScoreMultiplier);
        ClickAway("GoodJob");
        ClickAway("MultiplierTutorialFive");
        Until(() => !Tutorial.tutorialActive, 1);
        Assert.True(Game.tutorialFinished);
        Assert.Equal("Wave 1", TextOf("WaveText"));
        // The first wave's footmen must appear within 4.5 s of the tutorial ending.
        Until(() => Enemies.Any(e => e.name == "Footman(Clone)"), 4.5f);
    }
}
