/*
 * Runs a click-through tutorial as a singleton that persists across scene loads. On first play it
 * finds the prompt objects by name, hides them, locks the player's walking and dashing, and shows
 * the movement prompt. Later phases are started from outside, several of them by
 * TutorialSamuraiFrozen. Each phase is a coroutine that locks movement, shows one or more prompts
 * and resumes on a left mouse release. The multiplier phase ends by setting spawnFinalEnemy. From
 * then on, Update spawns a tutorial enemy until the score multiplier reaches 3, then runs the
 * ending once and marks the tutorial finished in GameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class TutorialController : MonoBehaviour
{  
    public bool phase1Done;
    /// <summary>
    /// Set by TutorialSamuraiFrozen after the first dash kill; from then on its dash contacts take
    /// its last collision branch.
    /// </summary>
    public bool phase2Done;
    public bool phase3Done;
    /// <summary>
    /// Set only at the very end of EndTutorial.
    /// </summary>
    public bool phase4Done;
    /// <summary>
    /// Set when the multiplier phase finishes or a later tutorial enemy is dash-killed; Update
    /// consumes it to spawn the next enemy or to end the tutorial.
    /// </summary>
    public bool spawnFinalEnemy;

    private static TutorialController _instance;
    public static TutorialController Instance { get { return _instance; } }


    bool paused = false;
    public bool tutorialActive;
    /// <summary>
    /// Counts EndTutorial starts. It is raised before the coroutine's first wait, so Update cannot
    /// start a second ending while the end prompts are open and phase4Done is still false.
    /// </summary>
    int timesEnded;



    GameObject gameController;
    GameObject player;
    GameObject moveToGoal;
    GameObject dashInstructions;
    GameObject pickUpHealth;
    GameObject healthExplanation;
    GameObject multiplierTutorialOne;
    GameObject multiplierTutorialTwo;
    GameObject multiplierTutorialThree;
    GameObject multiplierTutorialFour;
    GameObject multiplierTutorialFive;
    GameObject multiplierTutorialSix;
    GameObject goodJob;

    public GameObject multiplierEnemy;
   
    public GameObject tutorialEnemy;
    public GameObject footman;
    public GameObject multiplier;

    private void Start()
    {

        // GameObject.Find returns only active objects, so every named prompt must be active in the
        // scene when this runs, or the SetActive calls below throw.
        if (!GameController.instance.tutorialFinished)
        {
            multiplierTutorialOne = GameObject.Find("MultiplierTutorialOne");
            multiplierTutorialTwo = GameObject.Find("MultiplierTutorialTwo");
            multiplierTutorialThree = GameObject.Find("MultiplierTutorialThree");
            multiplierTutorialFour = GameObject.Find("MultiplierTutorialFour");
            multiplierTutorialFive = GameObject.Find("MultiplierTutorialFive");

            healthExplanation = GameObject.Find("HealthPickUp");


            gameController = GameObject.Find("GameController");
            pickUpHealth = GameObject.Find("HealthPickUpTutorial");
            moveToGoal = GameObject.Find("MoveToGoal");
            goodJob = GameObject.Find("GoodJob");
            player = GameObject.Find("Player");
            dashInstructions = GameObject.Find("Dash");

            tutorialActive = true;

            player.GetComponent<PlayerBase>().canDash = false;
            player.GetComponent<PlayerBase>().canWalk = false;
            goodJob.SetActive(false);
            moveToGoal.SetActive(false);
            pickUpHealth.SetActive(false);
            healthExplanation.SetActive(false);
            dashInstructions.SetActive(false);

            multiplierTutorialOne.SetActive(false);
            multiplierTutorialTwo.SetActive(false);
            multiplierTutorialThree.SetActive(false);
            multiplierTutorialFour.SetActive(false);
            multiplierTutorialFive.SetActive(false);

        }
        // Normally true only after the setup above; the field is public, so the Inspector can also
        // set it.
        if (tutorialActive)
        {
            phaseMove();
        }
        
        
                 

    }

    private void Awake()
    {
        // A second copy destroys its whole GameObject and leaves the first as Instance;
        // DontDestroyOnLoad keeps the surviving controller across scene loads.
        if (_instance != null && _instance != this)
        {
            
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
        DontDestroyOnLoad(this);
    }

    private void Update()
    {

        // Example: at multiplier 2 a new enemy is spawned and the flag is cleared. After that
        // enemy is dash-killed the flag is set again, and at multiplier 3 the second check ends
        // the tutorial instead.
        if(spawnFinalEnemy == true)
        {
            if (gameController.GetComponent<GameController>().scoreMultiplier < 3 && tutorialActive)
            {


                spawnFinal();

            }

            
            // The two checks test opposite sides of 3, so at most one runs per frame. timesEnded
            // == 0 lets the ending start only once.
            if (tutorialActive && !phase4Done && gameController.GetComponent<GameController>().scoreMultiplier >= 3 && tutorialActive && timesEnded == 0)
            {

                endTutorial();
            }
        }
        else
        {
            return;
        }
        
    }

    void phaseMove()
    {
        moveToGoal.SetActive(true);
        StartCoroutine(MovementTutorial(5, moveToGoal));
    }

    /// <summary>
    /// Locks walking and unfreezes the tutorial enemy so its attack states run again.
    /// </summary>
    public void phaseDash()
    {
        player.GetComponent<PlayerBase>().canWalk = false;

        tutorialEnemy.GetComponent<TutorialSamuraiFrozen>().frozen = false;
    }

    /// <summary>
    /// Called after the first dash kill. It restores walking and shows the health pickup, then
    /// HealthPickupOne briefly locks movement again for its explanation.
    /// </summary>
    public void phasePickUp()
    {
        player.GetComponent<PlayerBase>().canWalk = true;

        pickUpHealth.SetActive(true);
        StartCoroutine(HealthPickupOne(7));
    }

    public void phaseMultiplier()
    {
        
        StartCoroutine(Multiplier());
    }


    IEnumerator MovementTutorial(int seconds, GameObject obj)
    {
        // Resumes on the first frame the left mouse button is released, then hides the prompt and
        // allows walking.
        yield return new WaitWhile(continueTutorial);
        moveToGoal.SetActive(false);
        player.GetComponent<PlayerBase>().canWalk = true;

    }

    IEnumerator DashTutorial(int seconds, GameObject obj)
    {
        yield return new WaitWhile(continueTutorial);
        yield return new WaitForSeconds(0.5f);
        moveToGoal.SetActive(false);
        player.GetComponent<PlayerBase>().canWalk = true;
    }

    IEnumerator HealthPickupOne (int seconds)
    {
        player.GetComponent<PlayerBase>().canWalk = false;
        player.GetComponent<PlayerBase>().canDash = false;
        // The explanation appears after one second. The half-second wait keeps it on screen before
        // a click can close it.
        yield return new WaitForSeconds(1);
        healthExplanation.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        yield return new WaitWhile(continueTutorial);
        healthExplanation.SetActive(false);
        player.GetComponent<PlayerBase>().canWalk = true;
        player.GetComponent<PlayerBase>().canDash = true;



    }
    /// <summary>
    /// Shows goodJob and then four multiplier prompts, each closed by one click. The half-second
    /// gaps keep the release that closed one prompt from still being reported when the next wait
    /// begins.
    /// </summary>
    IEnumerator Multiplier()
    {
        player.GetComponent<PlayerBase>().canWalk = false;
        player.GetComponent<PlayerBase>().canDash = false;
        yield return new WaitForSeconds(1);
        goodJob.SetActive(true);
        yield return new WaitWhile(continueTutorial);
        goodJob.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        multiplierTutorialOne.SetActive(true);
        yield return new WaitWhile(continueTutorial);
        multiplierTutorialOne.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        multiplierTutorialTwo.SetActive(true);
        yield return new WaitWhile(continueTutorial);
        multiplierTutorialTwo.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        multiplierTutorialThree.SetActive(true);
        yield return new WaitWhile(continueTutorial);
        multiplierTutorialThree.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        multiplierTutorialFour.SetActive(true);
        yield return new WaitWhile(continueTutorial);
        multiplierTutorialFour.SetActive(false);
        player.GetComponent<PlayerBase>().canWalk = true;
        player.GetComponent<PlayerBase>().canDash = true;

        player.GetComponent<Animator>().enabled = true;

        // Hands control to Update, which spawns the next tutorial enemy while the multiplier is
        // below 3.
        spawnFinalEnemy = true;


    }

    public void spawnFinal()
    {
        WaveController.instance.SpawnEnemy("tutorialenemy");
        // Clearing the flag means each request yields one spawn.
        spawnFinalEnemy = false;
    }

    void endTutorial()
    {
        if(!phase4Done)
        {
            StartCoroutine(EndTutorial());
        }    
    }

    IEnumerator EndTutorial()
    {
        timesEnded++;
        player.GetComponent<PlayerBase>().canWalk = false;
        player.GetComponent<PlayerBase>().canDash = false;
        yield return new WaitForSeconds(1);
        goodJob.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        yield return new WaitWhile(continueTutorial);
        goodJob.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        multiplierTutorialFive.SetActive(true);
        yield return new WaitWhile(continueTutorial);
        multiplierTutorialFive.SetActive(false);
        // The fifth prompt is destroyed rather than only hidden, so it cannot be shown again.
        Destroy(multiplierTutorialFive);
        yield return new WaitForSeconds(0.5f);
        phase4Done = true;
        spawnFinalEnemy = false;
        // Resetting the timer, marking the tutorial finished and clearing tutorialActive stop
        // Update's tutorial checks. NewWave then starts normal play.
        GameController.instance.multiplierTimer = 0;

        GameController.instance.tutorialFinished = true;
        tutorialActive = false;
        player.GetComponent<PlayerBase>().canWalk = true;
        player.GetComponent<PlayerBase>().canDash = true;
        GameController.instance.NewWave();



    }


    /// <summary>
    /// Predicate for WaitWhile: returning true keeps waiting, so a waiting coroutine resumes only
    /// on a frame where the left mouse button goes up.
    /// </summary>
    bool continueTutorial()
    {
        if (Input.GetMouseButtonUp(0))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called by TutorialSamuraiFrozen when it first hits the player; this runs the parameterless
    /// DashTutorial overload.
    /// </summary>
    public void startDashTutorial()
    {
        StartCoroutine(DashTutorial());


    }

    IEnumerator DashTutorial()
    {
        player.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1);
        dashInstructions.SetActive(true);
        player.GetComponent<PlayerBase>().canDash = false;

        yield return new WaitForSeconds(0.5f);
        yield return new WaitWhile(continueTutorial);
        dashInstructions.SetActive(false);
        // Once the instructions close, walking stays locked and dashing is allowed, so the player
        // can only dash.
        player.GetComponent<PlayerBase>().canWalk = false;
        player.GetComponent<PlayerBase>().canDash = true;
    }
}
