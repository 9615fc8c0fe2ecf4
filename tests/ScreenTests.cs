/*
 * Covers the game-over, pause, score, upgrade and end screens of a started run with waves stopped.
 * Die sets score 1000 and life 0 and waits 0.1 s, and several tests call it before clicking
 * Continue, Retry or End. Screens is GameStateController's instance. Checks read visibility
 * through Shown, texts through TextOf, and the paused or running state through Time.timeScale.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    public ScreenTests()
    {
        StartRun();
        StopWaves();
    }

    static GameStateController Screens => GameStateController.instance;

    void Die()
    {
        Game.PlayerScore = 1000;
        Game.PlayerLife = 0;
        host.Wait(0.1f);
    }

    [Fact]
    public void DeathSavesTheScoreAndShowsGameOver()
    {
        Die();
        Assert.True(SoundController.instance.playerDeath.isPlaying);
        Assert.True(GameObject.Find("Explosion(Clone)"));
        // Death stores the current score under Score at once.
        Assert.Equal(1000, PlayerPrefs.GetInt("Score"));
        Assert.True(Shown("GameOverScreen"));
        Assert.False(Shown("PlayView"));
        Assert.Equal(0, Time.timeScale);
        // P, U and Y must neither close the game-over screen nor restart time.
        foreach (var key in new[] { "P", "U", "Y" })
        {
            host.Run("key " + key);
            Assert.True(Shown("GameOverScreen"));
            Assert.Equal(0, Time.timeScale);
        }
    }

    [Fact]
    public void TheLifeBarColourFollowsLife()
    {
        Game.PlayerLife = 50;
        host.Frame();
        Assert.Equal(50, Game.lifeSlider.value);
        Assert.Equal(0.5f, Game.fill.color.r, 3);
        Assert.Equal(0.5f, Game.fill.color.g, 3);
    }

    [Fact]
    public void PTogglesPauseOnlyAtTimeScaleZeroOrOne()
    {
        Game.PlayerScore = 70;
        host.Run("key P");
        Assert.True(Shown("PauseScreen"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(70, PlayerPrefs.GetInt("Score"));
        host.Run("key P");
        Assert.False(Shown("PauseScreen"));
        Assert.True(Shown("PlayView"));
        Assert.Equal(1, Time.timeScale);
        // At 0.5, which is neither 0 nor 1, P does nothing and no pause screen appears.
        Time.timeScale = 0.5f;
        host.Run("key P");
        Assert.False(Shown("PauseScreen"));
    }

    [Fact]
    public void TheStageScoreShowsItsPartsAndContinuesToTheUpgradeOffers()
    {
        Game.scoreVars.killsScore = 300;
        Game.scoreVars.killStreakScore = 120;
        Screens.showScore();
        host.Frame();
        Assert.Equal("Results Stage 1", TextOf("StageTitle"));
        Assert.Equal("300", TextOf("Kills"));
        Assert.Equal("0", TextOf("BossScore"));
        Assert.Equal("120", TextOf("KillStreak"));
        // The total is kills 300 plus boss 0 plus streak 120.
        Assert.Equal("420", TextOf("Total"));
        // Continuing moves to stage 2, clears killsScore and opens UpgradeScreen2, not
        // UpgradeScreen.
        host.Run("click ScoreContinue");
        Assert.False(Shown("ScoreScreen"));
        Assert.True(Shown("UpgradeScreen2"));
        Assert.False(Shown("UpgradeScreen"));
        Assert.Equal(2, Game.scoreVars.stageNumber);
        Assert.Equal(0, Game.scoreVars.killsScore);
    }

    [Fact]
    public void APickChangesThatStatAndTheGameRunsOn()
    {
        host.Run("key Y");
        var title = TextOf("UpgradeTitle1");
        Assert.NotEqual(title, TextOf("UpgradeTitle2"));
        Assert.Equal("100%", TextOf("OldText1"));
        // Made as chosenUpgrade makes it, 1 plus the roll over 100, not the shown percentage over 100.
        float modifier = 1f + (float)(int.Parse(TextOf("NewText1").TrimEnd('%')) - 100) / 100f;
        // A roll of 112% gives a modifier of 1.12. The modifier must differ from 1 by about 5 to
        // 19 percent, and only Dash Cooldown goes below 1.
        Assert.InRange(System.Math.Abs(modifier - 1), 0.049f, 0.191f);
        Assert.Equal(title == "Dash Cooldown", modifier < 1);
        host.Run("click Upgrade1");
        var stats = Scenes.playerStats;
        var defaults = Scenes.defaultPlayerStats;
        // Maps each offered title to the changed stat and to the default times the modifier.
        // Health is truncated to int, and an unknown title throws KeyNotFoundException.
        var expected = new System.Collections.Generic.Dictionary<string, (float, float)>
        {
            ["Dash Cooldown"] = (stats.dashCooldown, defaults.dashCooldown * modifier),
            ["Dash Distance"] = (stats.dashDistance, defaults.dashDistance * modifier),
            ["Health Regen"] = (stats.healthRegen, defaults.healthRegen * modifier),
            ["Health"] = (stats.maxHealth, (int)(defaults.maxHealth * modifier)),
            ["Walking Speed"] = (stats.walkingSpeed, defaults.walkingSpeed * modifier)
        }[title];
        Assert.Equal(expected.Item2, expected.Item1, 3);
        Assert.False(Shown("UpgradeScreen2"));
        Assert.True(Shown("PlayView"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RerollsUpToTheLimitThenTheButtonHides()
    {
        host.Run("key Y");
        var reroll = GameObject.Find("Reroll").GetComponent<UnityRerollAdsButton>();
        host.Run("click Reroll");
        // The first reroll leaves the button shown with count 1, and the second hides it, so the
        // limit is two.
        Assert.Equal(1, reroll.rerollCount);
        Assert.True(Shown("Reroll"));
        host.Run("click Reroll");
        Assert.False(Shown("Reroll"));
        host.Run("click Information");
        Assert.True(Shown("RerollInformation"));
        host.Run("click CloseInformation");
        Assert.False(Shown("RerollInformation"));
    }

    [Fact]
    public void UOpensTheOlderPickerWhichFillsBothSlots()
    {
        var picker = Find<UpgradeSelection>("UpgradeScreen");
        // Queues choice 1 for the picker to consume, and the list must be empty after the round.
        picker.choices.Add(1);
        host.Run("key U");
        Assert.True(Shown("UpgradeScreen"));
        // Steps at most 6000 frames, so a picker that never closes fails the asserts instead of
        // hanging.
        for (int i = 0; i < 6000 && picker.upgradeScreen; i++) host.Frame();
        var texts = new[] { picker.upgradeText1, picker.upgradeText2, picker.upgradeText3, picker.upgradeText4, picker.upgradeText5, picker.upgradeText6 };
        // The first round leaves slot 1 with the old entry and the Samurai_Flag sprite, and slot 2
        // with the chosen upgrade's text and no sprite.
        Assert.Equal("old", TextOf("upgrade_1_text"));
        Assert.Equal(texts[picker.choice - 1], TextOf("upgrade_2_text"));
        Assert.Equal("Samurai_Flag", Find<UnityEngine.UI.Image>("upgrade_1").sprite.name);
        Assert.Null(Find<UnityEngine.UI.Image>("upgrade_2").sprite);
        Assert.Empty(picker.choices);
        // A second round puts its first choice in slot 1 again; choice 2's sprite is no resource.
        picker.choices.Add(2);
        picker.upgradeScreen = true;
        for (int i = 0; i < 6000 && picker.upgradeScreen; i++) host.Frame();
        Assert.Null(Find<UnityEngine.UI.Image>("upgrade_1").sprite);
        host.Run("key U");
        Assert.False(Shown("UpgradeScreen"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ContinueAfterDeathRestoresLifeAndSendsShurikens()
    {
        Die();
        host.Run("click Continue");
        Assert.Equal(100, Game.PlayerLife);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("GameOverScreen"));
        // Continue restores life to 100, restarts time and releases 17 shurikens, the same count
        // as the ring pickup.
        Assert.Equal(17, Object.FindObjectsOfType<Shuriken>().Length);
    }

    [Fact]
    public void RetryReloadsTheArenaWithoutTheTutorial()
    {
        PlayerPrefs.SetInt("HighScore", 5);
        PlayerPrefs.SetInt("toggle", 1);
        Die();
        var before = Game;
        host.Run("click Retry");
        host.Wait(0.1f);
        Assert.True(Game);
        // A different Game object shows the arena was reloaded, while the saved high score 5 and
        // the sound toggle survive.
        Assert.NotSame(before, Game);
        Assert.False(TutorialController.Instance.tutorialActive);
        Assert.False(Shown("MoveToGoal"));
        Assert.Equal(5, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(100, Game.PlayerLife);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheSoundButtonFlipsTheToggleAndItIsKeptOnReload()
    {
        host.Run("key P");
        host.Run("click Sound");
        Assert.Equal(1, PlayerPrefs.GetInt("toggle"));
        // The last line of the host output shows the volume change while the pause screen is still
        // up.
        Assert.EndsWith("volume 1 | showing PauseScreen", output.ToString().TrimEnd());
        host.Run("click Restart");
        host.Wait(0.1f);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, Time.timeScale);
        host.Run("key P");
        host.Run("click Sound");
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void EndSavesTheHighScoreAndTheEndScreenCountsUp()
    {
        PlayerPrefs.SetInt("HighScore", 400);
        Die();
        host.Run("click End");
        Assert.Equal(1000, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1000, PlayerPrefs.GetInt("Score"));
        host.Wait(1);
        // The end screen's score is between 400 and 600 after 1 s and reaches 1000 after 2.2 s.
        Assert.InRange(int.Parse(TextOf("Score")), 400, 600);
        host.Wait(1.2f);
        Assert.Equal("1000", TextOf("Score"));
        Assert.Equal("1000", TextOf("HighScore"));
    }

    [Fact]
    public void ALowerScoreKeepsTheHighScore()
    {
        PlayerPrefs.SetInt("HighScore", 5000);
        Die();
        host.Run("click End");
        // A score of 1000, below the saved 5000, still updates Score but not HighScore.
        Assert.Equal(5000, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1000, PlayerPrefs.GetInt("Score"));
    }
}
