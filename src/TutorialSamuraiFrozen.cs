/*
 * Tutorial enemy whose base state machine can be paused with frozen: while it is set, Update and
 * FixedUpdate skip the base class entirely. It closes in until the player is within aggroRange,
 * winds up, then either charges in a straight line or spins for a set time, with a random grunt on
 * each attack. Its collisions drive TutorialController. The first contact while unfrozen hurts the
 * player, freezes this enemy and starts the dash lesson. A dash into it while frozen destroys it
 * and starts the pickup lesson. Later dash kills ask the controller for another spawn or the
 * ending.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialSamuraiFrozen : EnemyBehaviourScript
{
    /// <summary>
    /// Charge speed is in units per second, and dashLength is the distance from startPos that ends
    /// a charge; for example, speed 12 and length 6 end it after about half a second.
    /// </summary>
    [Header("Dash settings")]
    public float dashSpeed;
    public float dashLength;

    [Header("Spin enemy settings")]
    public bool spinningEnemy;

    /// <summary>
    /// Set when this enemy hits the player; cleared by TutorialController.phaseDash or by the first
    /// dash kill.
    /// </summary>
    [Header("Spin enemy settings")]
    public bool frozen = false;

    public GameObject spinEffect;

    public GameObject slicedEnemyPrefab;
    public float enemySliceDestroyTime;


    /// <summary>
    /// Times are in seconds and spin speeds in degrees per second; spinningMovementSpeed scales
    /// desiredDirection during the spin.
    /// </summary>
    public float spinnerWindupTime;
    public float spinningSpeed;
    public float spinningTime;
    public float spinningMovementSpeed;
    protected float spinTimer;
    /// <summary>
    /// Turn rate in degrees per second during a spinner's wind-up, so a 1.8 s wind-up turns 180
    /// degrees.
    /// </summary>
    float windupSpinningSpeed = 100;


    /// <summary>
    /// Taken when the wind-up ends; a charge's distance is measured from it.
    /// </summary>
    Vector3 startPos;
    Vector3 targetPos;

    [Header("Audio")]
    public AudioClip grunt1;
    public AudioClip grunt2;
    public AudioClip grunt3;
    public AudioClip grunt4;
    AudioSource audioSource;

    protected override void Start()
    {
        base.Start();
        // Overrides any state base.Start set, so the enemy begins by closing in.
        currentState = EnemyState.ClosingIn;
        animator.SetInteger("animation", 13);
        audioSource = GetComponent<AudioSource>();
    }

    protected override void Update()
    {
      if(!frozen)
        {
            base.Update();
        }
      
    }

    protected override void FixedUpdate()
    {
        if (!frozen)
        {
            base.FixedUpdate();
        }

        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, aggroRange);
    }

    protected override void ClosingIn()
    {
        base.ClosingIn();

        if (Vector3.Distance(transform.position, player.transform.position) <= aggroRange)
        {
            rb.velocity = Vector3.zero;
            EnterState(EnemyState.WindUp);
        }
    }

    protected override void WindUp()
    {
        // Entry work runs once: face the current direction, stop, and start the wind-up timer.
        // Clearing enteringState leaves later frames only animating.
        if (enteringState)
        {
            gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            rb.velocity = Vector3.zero;
            if (spinningEnemy)
            {
                WaitForTime(spinnerWindupTime);
            }
            else
            {
                WaitForTime(chargeWindupTime);
            }
            enteringState = false;
        }
        if (spinningEnemy)
        {
            animator.SetInteger("animation", 0);
            transform.Rotate(Vector3.up * (Time.deltaTime * windupSpinningSpeed));
        }
        else
        {
            animator.SetInteger("animation", 11);
        }
        if (doneWaiting)
        {
            startPos = gameObject.transform.position;
            // Direction is aimed at the player only here, so a charge goes toward where the player
            // stood when the wind-up ended.
            direction = (player.transform.position - startPos).normalized;
            if (spinningEnemy)
            {
                EnterState(EnemyState.SpinAttack);
            }
            else
            {
                EnterState(EnemyState.Charging);
            }
        }
    }

    protected override void Charge()
    {

        if (enteringState)
        {

            RandomEnemySound();
            gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            rb.velocity = Vector3.zero;
            enteringState = false;
        }

        animator.SetInteger("animation", 2);
        gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        rb.velocity = direction * dashSpeed;
        // The charge ends by distance, not by time.
        if (Vector3.Distance(transform.position, startPos) >= dashLength)
        {
            EndCharge();
        }

    }

    protected override void SpinAttack()
    {
        if (enteringState)
        {
            animator.SetInteger("animation", 0);
            RandomEnemySound();
            gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            rb.velocity = Vector3.zero;
            enteringState = false;
        }

        // The effect is turned on every frame of the spin and hidden when it ends.
        spinEffect.SetActive(true);

        transform.Rotate(Vector3.up * (Time.deltaTime * spinningSpeed));

        // desiredDirection comes from the base class, so the spin drifts along it rather than
        // along the locked charge direction.
        rb.velocity = desiredDirection * spinningMovementSpeed;

        // Example: spinningTime 2 ends the spin after about two seconds of frames. The timer is
        // then zeroed so the next spin starts fresh.
        spinTimer += Time.deltaTime;
        if (spinTimer >= spinningTime)
        {
            spinEffect.SetActive(false);
            spinTimer = 0;
            EndCharge();
        }
    }

    void RandomEnemySound()
    {
        // Reseeds Unity's generator from the current millisecond (0 to 999). Range(1, 5) on ints
        // excludes 5, giving 1 to 4.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        int soundToPlay = UnityEngine.Random.Range(1, 5);

        switch (soundToPlay)
        {
            case 1:
                audioSource.PlayOneShot(grunt1);
                break;
            case 2:
                audioSource.PlayOneShot(grunt2);
                break;
            case 3:
                audioSource.PlayOneShot(grunt3);
                break;
            case 4:
                audioSource.PlayOneShot(grunt4);
                break;
            default:
                audioSource.PlayOneShot(grunt1);
                break;

        }
    }

    /// <summary>
    /// The branches are tested in order. Contact while unfrozen before phase2Done takes the first
    /// one even if the player is dashing, so the second is reached only while frozen. Contact
    /// without a dash after phase2Done does nothing.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision)
    {

        //Add damage to player and explosion to enemy
        if (collision.gameObject.tag == "Player" && frozen == false && tutorialController.GetComponent<TutorialController>().phase2Done == false)
        {
            frozen = true;
            CameraShake.Shake(0.25f, 0.8f);
            GameController.instance.PlayerLife -= 10;
            SoundController.instance.PlaySound(SoundController.instance.playerPain);
           // WaitNow waits inside its own coroutine, so the next line runs at once.
           StartCoroutine(WaitNow());
            tutorialController.GetComponent<TutorialController>().startDashTutorial();
        }
        else if (collision.gameObject.tag == "Player" && player.GetComponent<PlayerBase>().dashInvulnerable == true && tutorialController.GetComponent<TutorialController>().phase2Done == false)
        {
            Vector3 direction = gameObject.transform.position - player.transform.position;
            direction = direction.normalized;
            // Angle between the player's facing and the line from player to enemy, 0 to 180
            // degrees; dashing straight at it gives about 0.
            var angle = Vector3.Angle(player.transform.forward, direction);
            DestroyEnemy(angle);
            frozen = false;
            GameController.instance.Explode(transform.position, player.transform.rotation);
            StartCoroutine(WaitNow());
            tutorialController.GetComponent<TutorialController>().phasePickUp();
            // From now on, dash contacts take the third branch.
            tutorialController.GetComponent<TutorialController>().phase2Done = true;
            
        }

        else if (collision.gameObject.tag == "Player" && player.GetComponent<PlayerBase>().dashInvulnerable == true && tutorialController.GetComponent<TutorialController>().phase2Done == true)
        {
            Vector3 direction = gameObject.transform.position - player.transform.position;
            direction = direction.normalized;
            var angle = Vector3.Angle(player.transform.forward, direction);
            DestroyEnemy(angle);
            GameController.instance.Explode(transform.position, player.transform.rotation);
            // The controller then spawns another enemy, or ends the tutorial once the multiplier
            // is at least 3.
            tutorialController.GetComponent<TutorialController>().spawnFinalEnemy = true;
        }
    }




    protected override void Vulnerable()
    {
        if (enteringState)
        {
            animator.SetInteger("animation", 6);
            // Stays stopped for timeVulnerable seconds, then goes back to closing in.
            WaitForTime(timeVulnerable);
            rb.velocity = Vector3.zero;
            enteringState = false;
        }
        if (doneWaiting)
        {
            EnterState(EnemyState.ClosingIn);
        }
    }
    IEnumerator WaitNow()
    {

        yield return new WaitForSeconds(1);

    }

}
