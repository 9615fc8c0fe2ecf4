using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour
{
    #region Settings

    public static GameController instance;
    public menu menuTutorial;
    public ScoreVars scoreVars;
    public static event FreezeEnemy Freeze;
    public static event UnfreezeEnemy Unfreeze;
    public Color maxHealthColor = Color.green;
    public Color minHealthColor = Color.red;
    public GameObject tutorialController;
    private GameObject pickUpHealth;
    private GameObject dashInstructions;
    private GameObject goal;
    private GameObject moveToGoal;
    private GameObject goodJob;
    private GameObject multiplierTutorialOne;
    private GameObject multiplierTutorialTwo;
    private GameObject multiplierTutorialThree;
    private GameObject multiplierTutorialFour;
    private GameObject multiplierTutorialFive;
    private GameObject healthPickUpTutorial;
    public PlayerStats playerStats;

    [Header("UI Settings")] public Text scoreText;

    public float fadeOutWaveTextTime;
    public Text newWaveNotification;
    public Slider lifeSlider;
    public Image fill;
    public GameObject multiplier;
    private Canvas canvas;

    private PlayerBase dash;

    //If enemy is destroyed, multiplier don't go down if dash is missed
    public bool enemyDestroyed = true;

    [Header("Particle Settings")] public ParticleSystem DestructionEffect;

    [Header("Multiplier Settings")] public float multiplierTimer;

    public float multiplierInterval;

    [Header("Score Settings")] public int scoreDifference;

    private int playerScore;

    public int scoreMultiplier;

    public bool tutorialFinished;

    public GameObject shuriken;

    private int playerLife;
    public int maxLife = 100;
    public float stageEnemies;
    private float freezeTimer;
    public static bool frozen;
    private string gameId = "YOUR_GAME_ID";
    private bool testMode = false;

    public int PlayerScore
    {
        get { return playerScore; }
        set { playerScore = value; }
    }

    public int PlayerLife
    {
        get { return playerLife; }
        set { playerLife = value; }
    }

    public int ScoreMultiplier
    {
        get { return scoreMultiplier; }
        set { scoreMultiplier = value; }
    }

    //Player and Invincible (power up) settings
    [HideInInspector] private GameObject player;

    private GameObject invincibleEffect;
    public bool invincible;
    private bool timerStart;
    public float invincibleTime;
    public float timePassed;
    private float currentTime;

    #endregion

    #region Start / Awake

    //Reads whether the tutorial should play and resets the saved score
    private void Awake()
    {
        instance = this;
        var tutorialObject = GameObject.Find("TutorialActive");
        // Tutorial is finished exactly when the TutorialActive object says not to play it.
        tutorialFinished = tutorialObject.GetComponent<TutorialActive>().playTutorial ? false : true;
        // The saved score is cleared at scene load; it is written again on pause and on death.
        PlayerPrefs.SetInt("Score", 0);
        // A freeze of the last scene does not carry over, or the pools made at Start would be
        // frozen for good.
        frozen = false;
    }

    private void Start()
    {
        UpgradeSystem.instance.ResetModifiers();
        //Find the player and player's variables
        player = GameObject.Find("Player");
        invincibleEffect = player.transform.Find("Invincible effect").gameObject;
        dash = player.GetComponent<PlayerBase>();
        //Sets the player score and multiplier
        PlayerScore = 0;
        ScoreMultiplier = 0;
        scoreDifference = 0;
        playerLife = 100;
        // Life starts at 100 regardless of maxHealth, so a maxHealth other than 100 starts the bar
        // partly or over full.
        maxLife = playerStats.maxHealth;

        //Sets the stage stuff
        scoreVars.stageNumber = 1;
        scoreVars.currentWave = 1;

        // Requires GameStateController to have run Awake and set its instance first.
        GameStateController.instance.resetScoreVars();

        //Finds the canvas
        canvas = FindObjectOfType<Canvas>();

        //Sets the score text
        scoreText.text = "Score: " + playerScore;

        //Sets the score multiplier
        multiplier.GetComponent<RadialSlider>().currentValue = multiplierTimer;
        multiplier.GetComponent<RadialSlider>().maxValue = multiplierInterval;
        multiplier.GetComponent<RadialSlider>().valueText.text = ScoreMultiplier.ToString();
        multiplier.gameObject.SetActive(false);

        newWaveNotification.gameObject.SetActive(false);

        //Sets the player health in the life bar (red)
        lifeSlider.value = playerLife;

        initializeTutorial();

        Monetization.Initialize(gameId, testMode);
    }

    #endregion

    #region Stuff that happens in the game

    //Checks if the tutorial should play, then sets the tutorial anyway to be set
    private void initializeTutorial()
    {
        tutorialController = GameObject.Find("TutorialController");
        pickUpHealth = GameObject.Find("HealthPickUp");
        dashInstructions = GameObject.Find("Dash");
        moveToGoal = GameObject.Find("MoveToGoal");
        goodJob = GameObject.Find("GoodJob");
        goal = GameObject.Find("Goal");
        multiplierTutorialOne = GameObject.Find("MultiplierTutorialOne");
        multiplierTutorialTwo = GameObject.Find("MultiplierTutorialTwo");
        multiplierTutorialThree = GameObject.Find("MultiplierTutorialThree");
        multiplierTutorialFour = GameObject.Find("MultiplierTutorialFour");
        multiplierTutorialFive = GameObject.Find("MultiplierTutorialFive");
        healthPickUpTutorial = GameObject.Find("HealthPickUpTutorial");

        // Skipping the tutorial marks every phase done and unlocks movement up front.
        if (tutorialFinished)
        {
            tutorialController.GetComponent<TutorialController>().tutorialActive = false;
            tutorialController.GetComponent<TutorialController>().phase2Done = true;
            tutorialController.GetComponent<TutorialController>().phase3Done = true;
            tutorialController.GetComponent<TutorialController>().phase4Done = true;
            player.GetComponent<PlayerBase>().canDash = true;
            player.GetComponent<PlayerBase>().canWalk = true;
        }

        if (!tutorialController.GetComponent<TutorialController>().tutorialActive)
        {
            multiplierTutorialOne.SetActive(false);
            multiplierTutorialTwo.SetActive(false);
            multiplierTutorialThree.SetActive(false);
            multiplierTutorialFour.SetActive(false);
            multiplierTutorialFive.SetActive(false);
            pickUpHealth.SetActive(false);
            moveToGoal.SetActive(false);
            goodJob.SetActive(false);
            goal.SetActive(false);
            dashInstructions.SetActive(false);
            // The health pickup tutorial object is destroyed rather than hidden.
            Destroy(healthPickUpTutorial);
            // Without the tutorial the first wave notice is shown straight away.
            instance.NewWave();
        }
    }

    private void FixedUpdate()
    {
        //Checks if the player is dead
        PlayerDeath();

        //Starts the power ups
        InvincibleTimer();
    }

    //Adds score to the total score with or without multipliers
    public void AddScore(int score)
    {
        // A zero multiplier would wipe the points, so plain score is added until a combo starts.
        if (ScoreMultiplier > 0)
        {
            PlayerScore += score * ScoreMultiplier;
        }
        else
        {
            PlayerScore += score;
        }

        scoreText.text = "Score: " + playerScore;
    }

    //Adds the multiplier
    public void AddMultiplier(int multiplier)
    {
        ScoreMultiplier += multiplier;
        player = GameObject.Find("Player");
    }

    //Resets the multiplier timer
    public void ResetMultiplierTimer()
    {
        multiplierTimer = multiplierInterval;
    }

    //Multiplier timer, when the multiplier reaches 0 the multiplier is added to the score
    public void MultiplierTimer()
    {
        if (ScoreMultiplier > 0)
        {
            multiplierTimer -= Time.deltaTime;
            multiplier.gameObject.SetActive(true);
            multiplier.GetComponent<RadialSlider>().currentValue = multiplierTimer;
            multiplier.GetComponent<RadialSlider>().valueText.text = ScoreMultiplier + "x";

            // Clamped to zero so the slider never shows a negative time when the combo pays out.
            if (multiplierTimer <= 0f)
            {
                multiplierTimer = 0;
                AddMultiplierToScore();
            }
        }
    }

    //Adds the multiplier to the score
    public void AddMultiplierToScore()
    {
        if (ScoreMultiplier > 0)
        {
            
            var position = new Vector3(player.transform.position.x, player.transform.position.y,
                player.transform.position.z);
            GameObject damageText = WaveController.instance.GetPooledObject("damagetext");
            damageText.GetComponent<DamageNumber>().rootPosition = position;
            // Each stage spans five waves, so stage 2 ends at index 10 and the loop reads waves[9]
            // down to waves[5]; stage 1 needs at least five wave entries.
            var wave = scoreVars.stageNumber * 5;
            float enemiesInWave = 0;
            // All five of the stage's waves are summed (i = 1..5).
            for (int i = 1; i <= 5; i++)
            {
                enemiesInWave += WaveController.instance.waves[wave - i].numberOfFootman +
                                 WaveController.instance.waves[wave - i].numberOfSpinurai;
            }

            // Integer ScoreMultiplier divided by a float count gives a float, e.g. 10 / 40 = 0.25;
            // a zero count makes this Infinity or NaN.
            var multiAverage = ScoreMultiplier / enemiesInWave;
            // Grows faster than linearly with the ratio: 0.25 * 100 * 1.25 = 31.25, then scaled by
            // the current wave number.
            double multipliedMultiplier = multiAverage * (100f * (1 + multiAverage));
            multipliedMultiplier *= instance.scoreVars.currentWave;
            // The multiplier is cleared before the points are added, so the next kill starts a
            // fresh combo.
            ScoreMultiplier = 0;
            multiplier.gameObject.SetActive(false);
            // The truncated value goes into both the kill-streak tally and the running score, so
            // the two stay equal per payout.
            scoreVars.killStreakScore += (int)multipliedMultiplier;
            var pointsAsInt = (int)multipliedMultiplier;
            PlayerScore += (int)multipliedMultiplier;
            damageText.gameObject.GetComponent<Text>().text = "+" + pointsAsInt + " points";
            scoreText.text = "Score: " + playerScore;
        }
    }

    //Updates the life bar and time power ups
    private void Update()
    {
        lifeSlider.value = playerLife;
        MultiplierTimer();
        // Colour runs from min at 0 life to max at maxLife; life above maxLife extrapolates past
        // the max colour.
        fill.color = Color.Lerp(minHealthColor, maxHealthColor, (float)playerLife / maxLife);
        TimePowers();
    }

    //Checks if the player's life is 0, then calls the game over menu and plays the explsion
    public void PlayerDeath()
    {
        // Checked every physics step with no guard, so sound, explosion and score save repeat
        // while life stays at or below zero.
        if (PlayerLife <= 0)
        {
            SoundController.instance.PlaySound(SoundController.instance.playerDeath);
            instance.Explode(player.transform.position, Quaternion.identity);
            PlayerPrefs.SetInt("Score", playerScore);
            GameStateController.instance.showGameOver();
        }
    }

    //Freezes time for a certain time, and freezes enemies
    public void ActivateTimeFreeze(float freezeTime)
    {
        freezeTimer = freezeTime;
        TimeFreezeEffect.grayscaleActive = true;
        frozen = true;
        // Null check guards against raising the event with no subscribers.
        if (Freeze != null)
        {
            Freeze();
        }
    }

    //Starts everytime the game checks for power ups
    public void TimePowers()
    {
        //Used for the time freeze, ticks the freeze timer down
        if (frozen)
        {
            if (freezeTimer > 0f)
            {
                freezeTimer -= Time.deltaTime;
            }
        }

        // Grayscale is dropped during the last second of the freeze, before enemies actually
        // unfreeze at zero.
        if (freezeTimer < 1)
        {
            TimeFreezeEffect.grayscaleActive = false;
        }

        //Unfreeze the enemies when the freeze timer is done
        if (frozen && freezeTimer <= 0)
        {
            if (Unfreeze != null)
            {
                Unfreeze();
            }
            frozen = false;
            TimeFreezeEffect.grayscaleActive = false;
        }
    }

    //Visualisation of explode
    public void Explode(Vector3 positionExplode, Quaternion rotationExplode)
    {
        Vector3 pos = new Vector3(positionExplode.x, 0.2f, positionExplode.z);
        ParticleSystem explode = Instantiate(DestructionEffect);
        explode.transform.position = pos;
        explode.transform.rotation = rotationExplode;
        // Converts the player's yaw from degrees to radians.
        explode.startRotation = (player.transform.rotation.eulerAngles.y) * Mathf.PI / 180;
        // The effect object is removed once one cycle of the particle system has finished.
        Destroy(explode.gameObject, explode.main.duration);
    }

    //Effect that checks if the player is invincible
    private void InvincibleTimer()
    {
        //Timer for the invincibility
        if (invincible && timePassed <= invincibleTime)
        {
            timePassed += Time.deltaTime;
            invincibleEffect.SetActive(true);
        }
        else
        {
            invincible = false;
            timePassed = 0f;
            invincibleEffect.SetActive(false);
        }
    }

    #endregion

    #region Game stuff

    //If dash is missed and enemy is not destroyed, decrease
    public void dashMissed()
    {
        // No penalty while enemies are frozen or after a dash that destroyed an enemy.
        if (!enemyDestroyed && !frozen)
        {
            // A miss removes 40% of the interval (1 / 2.5), so three misses in a row always expire
            // a full timer.
            multiplierTimer -= (multiplierInterval / 2.5f);
        }
    }

    //Shows and fades the new wave text
    public void NewWave()
    {
        if (!tutorialController.GetComponent<TutorialController>().tutorialActive)
        {
            StartCoroutine(FadeOutTextRoutine(newWaveNotification));
            SoundController.instance.PlaySound(SoundController.instance.newWave);
        }
    }

    public void reviveShuriken()
    {
        // NextWave is treated as one-based here, indexing waves[NextWave - 1].
        var wave = WaveController.instance.waves[WaveController.instance.NextWave - 1];
        if (wave.bossPrefab == null && !wave.hasBossfight)
        {
            var i = 16;
            // The loop bound is inclusive, so seventeen shurikens (ids 0 to 16) are spawned.
            for (int id = 0; id <= i; id++)
            {
                GameObject newShuriken = Instantiate(shuriken, player.transform.position, Quaternion.identity);
                newShuriken.GetComponent<Shuriken>().id = id;
            }
        }
    }

    //Makes the wave notification go away if too much time passed
    IEnumerator FadeOutTextRoutine(Text waveText)
    {
        waveText.gameObject.SetActive(true);
        waveText.text = "Wave " + WaveController.instance.NextWave;
        Color originalColor = waveText.color;
        // Fade runs on scaled time, so a paused game stops it; the colour is restored after so the
        // next wave starts opaque.
        for (float t = 0.01f; t < fadeOutWaveTextTime; t += Time.deltaTime)
        {
            waveText.color = Color.Lerp(originalColor, Color.clear, Mathf.Min(1, t / fadeOutWaveTextTime));
            yield return null;
        }

        waveText.color = originalColor;
        waveText.gameObject.SetActive(false);
    }
    #endregion

    public delegate void FreezeEnemy();

    public delegate void UnfreezeEnemy();
}
