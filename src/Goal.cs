/*
 * A tutorial goal that pulses its scale between 2 and 3 on every axis, one second each way. When
 * the player touches it, it spawns the tutorial enemy, moves the tutorial into its dash phase,
 * freezes the player's Animator and removes itself. Start must have found the tutorial controller
 * and player by name before the trigger fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class Goal : MonoBehaviour
{
    public GameObject tutorialEnemy;
    public GameObject footman;

    private GameObject tutorialController;
    private GameObject player;
    private GameObject dashInstructions;

    private float startTime;
    private Vector3 smallBall = new Vector3(2, 2, 2);
    private Vector3 bigBall = new Vector3(3, 3, 3);

    private float duration = 1f;
    private bool growing = true;



    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time;
        tutorialController = GameObject.Find("TutorialController");
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        float currentScale = this.transform.localScale.y;

        if(currentScale >= bigBall.y)
        {
            growing = false;
            // Backdating by 0.01 s makes this frame's lerp step 0.01, so the scale steps off the
            // bound (3 to 2.99). Without it the check above would fire again next frame and
            // restart the lerp forever.
            startTime = Time.time - 0.01f;
        }
        if (currentScale <= smallBall.y)
        {
            growing = true;
            startTime = Time.time - 0.01f;
        }

        if (growing)
        {
            Grow();
        }
        else
        {
            Shrink();
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Player")
        {
            WaveController.instance.SpawnEnemy("tutorialenemy");
            tutorialController.GetComponent<TutorialController>().phaseDash();
            player.GetComponent<Animator>().enabled = false;
            Destroy(gameObject);
        }
    }

    private void Grow()
    {
        // Time since the last turn, divided by duration. Lerp clamps past 1, so a late frame holds
        // the end scale.
        float lerpstep = (Time.time - startTime) / duration;
        transform.localScale = Vector3.Lerp(smallBall, bigBall, lerpstep);
    }

    private void Shrink()
    {
        float lerpstep = (Time.time - startTime) / duration;
        transform.localScale = Vector3.Lerp(bigBall, smallBall, lerpstep);
    }
}
