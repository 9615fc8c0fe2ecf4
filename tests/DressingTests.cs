/*
 * Checks the menu and arena decoration over time by finding objects by scene name, advancing the
 * host clock or stepping frames, and asserting colours, angles, scales and positions at set
 * moments. Assertions on one object run in time order, so each window depends on the waits before
 * it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DressingTests : GameTest
{
    [Fact]
    public void TheMenuFlashesTurnsBobsAndDropsPetals()
    {
        var title = GameObject.Find("Title").GetComponent<Text>();
        var sword = GameObject.Find("Sword").transform;
        var petal = GameObject.Find("Petal").transform;
        var petalStart = petal.position;
        var fade = GameObject.Find("Fade").GetComponent<MeshRenderer>().material;
        // After 10/60 s the title is red and the fade alpha is between 0.75 and 0.9. Another 10/60
        // s later the title is white again.
        host.Wait(10 / 60f);
        Assert.Equal(Color.red, title.color);
        Assert.InRange(fade.colors["fading"].a, 0.75f, 0.9f);
        host.Wait(10 / 60f);
        Assert.Equal(Color.white, title.color);
        host.Wait(0.5f);
        // By about 0.83 s in total the sword has turned to 76.5 degrees about y, and the show
        // command prints the same value.
        Assert.Equal(76.5, sword.eulerAngles.y, 1);
        host.Run("show Sword");
        Assert.Contains("rotation (0.00, 76.50, 0.00)", output.ToString());
        Assert.InRange(sword.position.y - 1, -0.25f, 0.25f);
        // The bob keeps the sword within 0.25 of height 1, but not exactly at 1 at this moment.
        Assert.NotEqual(1, sword.position.y);
        Assert.Equal(new Vector3(-0.1f, -0.6f, -0.1f), Physics.gravity);
        Assert.True(petal.position.y < petalStart.y);
        Until(() => petal.position == petalStart, 5);
        Assert.Equal(0, fade.colors["fading"].a, 1);
    }

    [Fact]
    public void ClickingAMecanimButtonSetsItsAnimatorsValue()
    {
        host.Run("point GateButton");
        host.Run("tap");
        Assert.Equal(1, GameObject.Find("Gate").GetComponent<Animator>().integers["open"]);
    }

    [Fact]
    public void TheGoalPulsesBetweenItsTwoSizes()
    {
        StartRun("Tutorial");
        var goal = GameObject.Find("Goal").transform;
        // Samples the goal's y scale on 150 consecutive frames. The smallest sample must fall near
        // 2 and the largest near 3.
        var sizes = Enumerable.Range(0, 150).Select(_ =>
        {
            host.Frame();
            return goal.localScale.y;
        }).ToList();
        Assert.InRange(sizes.Min(), 1.95f, 2.1f);
        Assert.InRange(sizes.Max(), 2.9f, 3.05f);
    }

    [Fact]
    public void EditorMarkersDrawNothingAtPlayTime()
    {
        StartRun();
        host.Wait(4.5f);
        var markers = new MonoBehaviour[] { Object.FindObjectOfType<SpawnPoint>(), Enemies[0].GetComponent<EnemySamurai>() };
        foreach (var marker in markers)
        {
            var position = marker.transform.position;
            // OnDrawGizmos is non-public, so it is called through reflection, and the call must
            // leave the marker where it was.
            marker.GetType().GetMethod("OnDrawGizmos", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(marker, null);
            Assert.Equal(position, marker.transform.position);
        }
        Assert.Equal(Color.red, Gizmos.color);
    }
}
