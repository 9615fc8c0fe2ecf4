/*
 * Switches the scene between play, pause, game over, two upgrade screens and a stage score screen
 * by turning tagged object groups on or off and setting Time.timeScale. Awake gathers each group
 * by tag once, and every show or hide method then sets a fixed on or off state for each group it
 * touches. In Update, the P, U and Y keys route to these pairs. Opening either upgrade screen
 * advances GameController's stage number and clears the per-stage score fields before
 * UpgradeSystem builds its choices. GameController calls in here to reset score fields at its
 * Start and to show game over when the player dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStateController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, which runs before any Start, so GameController.Start can already call
    /// resetScoreVars through it.
    /// </summary>
    public static GameStateController instance;

    public GameObject rerollInformationObject;
    /// <summary>
    /// These arrays are filled only once, in Awake; objects given a tag after that are never
    /// toggled by this class.
    /// </summary>
    private GameObject[] pauseObjects;
    private GameObject[] gameObjects;
    private GameObject[] upgradeObjects;
    private GameObject[] upgradeObjects2;
    private GameObject[] gameOverObjects;
    private GameObject[] scoreObjects;

    void Start()
    {
        // Nothing in this class hides the reroll panel after this; rerollInformation only shows
        // it.
        rerollInformationObject.SetActive(false);
        // Starts in play view: time runs at 1, the hideOnPause group is shown, and all five other
        // groups are hidden.
        hidePaused();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Pause toggles only at exactly 1 or 0; any other time scale ignores the key. At 0 it
            // closes only the pause screen, not game over, the stage score or an upgrade screen.
            if (Time.timeScale == 1)
            {
                showPaused();
            }
            else if (Time.timeScale == 0 && System.Array.Exists(pauseObjects, g => g.activeSelf))
            {
                hidePaused();
            }
        }    
        
        if (Input.GetKeyDown(KeyCode.U))
        {
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0;
                showUpgrade();
            }
            else if (Time.timeScale == 0 && System.Array.Exists(upgradeObjects, g => g.activeSelf))
            {
                // Closing the upgrade screen restores time here, since hideUpgrade does not touch
                // the time scale. Like P, the key closes only its own screen.
                Time.timeScale = 1;
                hideUpgrade();
            }
        }
        
        if (Input.GetKeyDown(KeyCode.Y))
        {

            if (Time.timeScale == 1)
            {
                Time.timeScale = 0;
                showUpgrade2();
            }
            else if (Time.timeScale == 0 && System.Array.Exists(upgradeObjects2, g => g.activeSelf))
            {
                Time.timeScale = 1;
                hideUpgrade2();
            }
        }
    }
    private void Awake()
    {
        instance = this;
        // Time.timeScale is global and survives scene loads, so a reload made while time was
        // stopped would otherwise open frozen.
        Time.timeScale = 1;
        // FindGameObjectsWithTag returns only active objects, so each tagged object must be active
        // when the scene loads or it is left out of its group for good.
        pauseObjects = GameObject.FindGameObjectsWithTag("showOnPause");
        gameObjects = GameObject.FindGameObjectsWithTag("hideOnPause");
        upgradeObjects = GameObject.FindGameObjectsWithTag("showOnUpgrade");
        gameOverObjects = GameObject.FindGameObjectsWithTag("showOnGameOver");
        scoreObjects = GameObject.FindGameObjectsWithTag("showOnScore");
        upgradeObjects2 = GameObject.FindGameObjectsWithTag("showOnUpgrade2");
    }

    public void showGameOver()
    {
        // Each group is set to a fixed state rather than flipped, so calling this again gives the
        // same screen.
        Time.timeScale = 0;
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(true);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in scoreObjects)
        {
            g.SetActive(false);
        }
    }

    public void hideGameOver()
    {
        Time.timeScale = 1;
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(true);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in scoreObjects)
        {
            g.SetActive(false);
        }

        // Without this, GameController.PlayerDeath would see life at or below zero and open game
        // over again as soon as play resumes.
        GameController.instance.PlayerLife = 100;
    }

    public void Reload()
    {
        // No tutorial on restart, as in Restart.SceneLoad; the kept controller's steps end here.
        TutorialController.Instance.tutorialActive = false;
        TutorialController.Instance.spawnFinalEnemy = false;
        TutorialController.Instance.StopAllCoroutines();
        SceneManager.LoadScene("Scn_Arena+Pause");
    }

    public void showPaused()
    {
        // This writes the same Score key that GameController clears in Awake and sets on death, so
        // the stored value matches the current score while paused.
        PlayerPrefs.SetInt("Score", GameController.instance.PlayerScore);
        Time.timeScale = 0;
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(true);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in scoreObjects)
        {
            g.SetActive(false);
        }
    }

    public void hidePaused()
    {   
        Time.timeScale = 1;
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(true);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in upgradeObjects2)
        {
            g.SetActive(false);
        }
        foreach (var g in scoreObjects)
        {
            g.SetActive(false);
        }
    }

    public void showUpgrade()
    {
        Time.timeScale = 0;
        // Every opening advances the stage, even one from the U key. This moves the five-wave
        // window that GameController.AddMultiplierToScore sums: at stage 1 it reads waves[4] down
        // to waves[0], and at stage 2 it reads waves[9] down to waves[5].
        GameController.instance.scoreVars.stageNumber += 1;
        // This clears the finished stage's score fields before the next stage starts counting.
        resetScoreVars();
        UpgradeSystem.instance.generateUpgrades();
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(true);
        }
        foreach(var g in scoreObjects)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the gameplay group and hides game over, pause and the first upgrade group; the score
    /// and second upgrade groups are left as they are.
    /// </summary>
    public void hideUpgrade()
    {
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(true);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// Works like showUpgrade, but opens the second upgrade group. Both the Y key and hideScore
    /// lead here, so either path advances the stage by one.
    /// </summary>
    public void showUpgrade2()
    {
        Time.timeScale = 0;
        GameController.instance.scoreVars.stageNumber += 1;
        resetScoreVars();
        UpgradeSystem.instance.generateUpgrades();
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in upgradeObjects2)
        {
            g.SetActive(true);
        }
        foreach (var g in scoreObjects)
        {
            g.SetActive(false);
        }
    }

    public void hideUpgrade2()
    {
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(true);
        }
        foreach (var g in upgradeObjects2)
        {
            g.SetActive(false);
        }
    }

    public void showScore()
    {
        // Stops time and shows only the score group among the groups it touches; the second
        // upgrade group keeps whatever state it had.
        Time.timeScale = 0;
        foreach (GameObject g in gameOverObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in pauseObjects)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in gameObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in upgradeObjects)
        {
            g.SetActive(false);
        }
        foreach (var g in scoreObjects)
        {
            g.SetActive(true);
        }
    }

    public void rerollInformation()
    {
        rerollInformationObject.SetActive(true);
    }

    /// <summary>
    /// Closing the score screen opens the second upgrade screen, the one UpgradeSystem.chosenUpgrade
    /// closes, which advances the stage.
    /// </summary>
    public void hideScore()
    {
        showUpgrade2();
    }

    public void resetScoreVars()
    {
        // Only the four per-stage score fields are zeroed; stageNumber and currentWave keep their
        // values.
        GameController.instance.scoreVars.bossScore = 0;
        GameController.instance.scoreVars.highestMultiKill = 0;
        GameController.instance.scoreVars.killsScore = 0;
        GameController.instance.scoreVars.killStreakScore = 0;
    }

    public void LoadLevel(string level)
    {
        // The load is synchronous, and whatever time scale is set at that moment carries into the
        // new scene.
        SceneManager.LoadScene(level);
    }

    IEnumerator LoadNewScene(string level)
    {
        // WaitForSeconds counts scaled time, so while timeScale is 0 this wait does not end.
        yield return new WaitForSeconds(3);
        AsyncOperation async = SceneManager.LoadSceneAsync(level);

        // The loop yields once per frame until the asynchronous load reports it is done.
        while (!async.isDone)
        {
            yield return null;
        }
    }
}
