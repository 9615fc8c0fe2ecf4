using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh world in the menu of the example host; what the host prints and
/// the scripts' errors are kept, and a test ends with no script error.</summary>
public abstract class GameTest : System.IDisposable
{
    protected readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    protected readonly Host host;

    protected GameTest()
    {
        System.Console.SetError(errors);
        PlayerPrefs.DeleteAll();
        host = new Host(output);
        host.Start();
    }

    public void Dispose() => Assert.DoesNotContain("error:", errors.ToString());

    protected static GameController Game => GameController.instance;
    protected static WaveController Waves => WaveController.instance;
    protected static GameObject Player => GameObject.Find("Player");
    protected static PlayerBase Hero => Player.GetComponent<PlayerBase>();

    /// <summary>Play from the menu, then let the arena's scripts start.</summary>
    protected void StartRun(string button = "Play")
    {
        host.Run("click " + button);
        host.Wait(0.1f);
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    protected void Until(System.Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += Engine.FrameTime) host.Frame();
        Assert.True(condition());
    }

    /// <summary>Holds the left button until the condition holds, then releases it.</summary>
    protected void HoldUntil(System.Func<bool> condition, float seconds)
    {
        Input.mouseButtonHeld = true;
        Until(condition, seconds);
        Input.mouseButtonHeld = false;
        host.Frame();
    }

    protected static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>(true).First(c => c.name == name);

    protected static string TextOf(string name) => Find<Text>(name).text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>No more waves: the spawning stops and the enemies go.</summary>
    protected static void StopWaves()
    {
        Waves.enabled = false;
        Waves.StopAllCoroutines();
        ClearEnemies();
    }

    /// <summary>Puts every live enemy back in its pool, as a kill does, without the kill's score.</summary>
    protected static void ClearEnemies()
    {
        foreach (var e in Enemies) Waves.RemoveEnemy(e, 0);
    }
}
