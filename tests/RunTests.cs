/*
 * Starts runs from the start screen and checks what a fresh run looks like. The assertions read
 * state straight after StartRun or a click, relying on the click command returning once the
 * arena's scripts have started.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void PlayHidesTheStartScreenAndLoadsTheArena()
    {
        GameObject.Find("Play").GetComponent<Button>().onClick.Invoke();
        Assert.Empty(GameObject.FindGameObjectsWithTag("startScreen"));
        // The loading text shows before the arena exists, and Game is true only one frame later.
        Assert.True(Shown("LoadingText"));
        host.Frame();
        Assert.True(Game);
        Assert.False(GameObject.Find("TutorialActive").GetComponent<TutorialActive>().playTutorial);
    }

    [Fact]
    public void AClickThatLoadsTheArenaReturnsOnceItsScriptsHaveStarted()
    {
        host.Run("click Play");
        Assert.Equal(100, Game.PlayerLife);
        Assert.False(Shown("GameOverScreen") || Shown("PauseScreen"));
    }

    [Fact]
    public void TutorialButtonSetsTheFlagAndLoadsTheArena()
    {
        StartRun("Tutorial");
        Assert.True(GameObject.Find("TutorialActive").GetComponent<TutorialActive>().playTutorial);
        Assert.True(TutorialController.Instance.tutorialActive);
        Assert.False(Shown("BossHealthBar"));
        Assert.False(Game.tutorialFinished);
    }

    [Fact]
    public void ARunStartsAtWaveOneWithFullLife()
    {
        PlayerPrefs.SetInt("toggle", 1);
        // The stray 99 must come back as the default 6, so a new run resets player stats.
        Scenes.playerStats.walkingSpeed = 99;
        // As on the game's first start, before any WaveController has woken.
        WaveController.instance = null;
        StartRun();
        Assert.Equal(0, Game.PlayerScore);
        Assert.Equal(100, Game.PlayerLife);
        Assert.Equal(1, Game.scoreVars.stageNumber);
        Assert.Equal(1, Game.scoreVars.currentWave);
        Assert.Equal(6, Scenes.playerStats.walkingSpeed);
        Assert.Equal("Wave 1", TextOf("WaveText"));
        Assert.True(Shown("WaveText"));
        Assert.True(SoundController.instance.themeSong.isPlaying);
        // With toggle saved as 1 the volume is 1; without it, as in the next test, the volume is
        // 0.
        Assert.Equal(1, AudioListener.volume);
        Assert.False(Shown("MoveToGoal") || Shown("Goal") || Shown("HealthPickUpTutorial"));
        // The wave banner shows at the start and is gone by 2.5 s.
        host.Wait(2.5f);
        Assert.False(Shown("WaveText"));
    }

    [Fact]
    public void SoundStartsMutedWithoutTheSavedToggle()
    {
        StartRun();
        Assert.Equal(0, AudioListener.volume);
    }
}
