/*
 * Runs a boss as a state machine. ChangeState sets the state, resets rigidbody constraints and the
 * shield, and calls a per-state setup method, while Update advances whichever state is current
 * each frame. Start enters Teleporting, whose two coroutines lift and drop the boss over one
 * second and then hand over to PreparingLasers. The boss then aims, sweeps its eye beams around
 * and turns Vulnerable. A hit from a dashing player while Vulnerable costs one health and leads
 * through Recovering to Chasing, where the laser and multidash cooldowns pick the next attack. The
 * coroutines and Update share flags such as teleportingBoss, goingUp, goingDown and inFirst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaserEyes : MonoBehaviour
{
    public AudioClip bossDashAudio;
    public AudioClip bossLaserAudio;
    public AudioClip bossHurtAudio;
    public AudioClip bossJumpAudio;
    AudioSource audioSource;

    public enum States
    {
        Chasing, Vulnerable, PreparingLasers, ShootingLasers, MultiDash, Recovering, Teleporting
    }

    [Header("Boss Settings")]
    public States bossState;

    public Material bossMat;
    public int bossScore = 1000;
    public int bossHealth = 4;
    public float bossSpeed = 5;
    public float vulnerableLength = 5;
    public float recoveryTimer = 3;
    public float bossKnockback = 5000;

    [Header("Laser Settings")]
    public float totalRotation = 540;
    public float rotationPerSecond = 10;
    public float laserPrepTime = 3;
    public float laserReactionTime = 1;
    public float laserCooldown = 30;
    private int lengthOfLineRenderer = 2;
    private float laserWidth = .2f;
    private Vector3 rotationAxis = Vector3.up;

    [Header("Multidash Settings")]
    public int numberOfDashes = 5;
    public float multiDashSpeed = 20;
    public float multiDashLength = 8;
    public float timeBetweenDashes = 3;
    public float multidashCooldown = 8;

    [Header("Assigned GameObjects/Components")]
    public CapsuleCollider laserCollider;
    public GameObject laserIndicator;
    public GameObject leftEye;
    public GameObject rightEye;
    public GameObject bossShield;
    public LineRenderer leftEyeBeam;
    public LineRenderer rightEyeBeam;
    public GameObject stunnedIcon;
    public GameObject bossHealthBar;
    public GameObject bossHealthBarVisuals;
    public Slider bossHealthSlider;
    Animator animator;

    bool stateSwap;
    public GameObject player;
    bool canDash;
    /// <summary>
    /// ManageCooldowns sets these flags. laserReady is cleared only when the boss leaves
    /// Recovering, and multidashReady is cleared there and when a multidash ends.
    /// </summary>
    bool laserReady;
    bool multidashReady;
    /// <summary>
    /// True while MultiDashCoroutine is still dashing. MultiDashChecker polls it to know when to
    /// return to Chasing.
    /// </summary>
    bool inFirst;
    Vector3 direction;
    Vector3 currentPosition;
    Vector3 leftStartPos;
    Vector3 laserTargetPos;
    Vector3 rightStartPos;
    Vector3 lookVector;
    float bossTimeBetweenDashes;
    float currRecoveryTimer;
    float currentRotation;
    float rotation;
    float vulnerableTimer;
    float prepareTimer;
    float curLaserCooldown;
    float curMultidashCooldown;
    Quaternion spawnRotation;
    Rigidbody rb;
    Vector3 spawnPosition;
    Vector3 airPosition;
    /// <summary>
    /// teleportingBoss covers the whole one-second lift and drop, and WaitToPrepare polls it.
    /// goingUp and goingDown tell Update which way to move during that time.
    /// </summary>
    bool teleportingBoss;
    bool goingUp;
    bool goingDown;
    Color shieldColor;
    Color emptyShieldColor;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        // Stays off until the first ChangeState, which turns it back on for every state except the
        // two laser states.
        animator.enabled = false;
        bossHealthBar = GameObject.Find("BossHealthBar");
        player = GameObject.FindGameObjectWithTag("Player");
        // The bar's maximum is the starting health, so with the default of 4 the bar starts full
        // and drops by one per hit.
        bossHealthBar.GetComponent<Slider>().maxValue = bossHealth;
        curLaserCooldown = laserCooldown;
        curMultidashCooldown = multidashCooldown;
        laserCollider.enabled = false;
        rightEyeBeam.widthMultiplier = laserWidth;
        rightEyeBeam.positionCount = lengthOfLineRenderer;
        leftEyeBeam.widthMultiplier = laserWidth;
        leftEyeBeam.positionCount = lengthOfLineRenderer;
        rb = GetComponent<Rigidbody>();
        spawnPosition = transform.position;
        // Teleporting lifts the boss to 20 units above its spawn point and brings it back down
        // there.
        airPosition = spawnPosition + new Vector3(0, 20.0f, 0);
        spawnRotation = transform.rotation;
        // rb must be assigned first, because the Teleporting coroutine runs at once up to its
        // first wait and makes the body kinematic.
        ChangeState(States.Teleporting);
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        bossHealthBar.GetComponent<Slider>().value = bossHealth;
        if (bossState == States.Chasing || bossState == States.MultiDash)
        {
            ManageCooldowns();
        }

        if (bossState == States.Chasing)
        {
            // Time.time passes 1 after the first second and Lerp clamps it, so from then on the
            // boss snaps straight to the direction computed in the previous frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction, Vector3.up), Time.time);
            direction = (player.transform.position - transform.position).normalized;
            rb.velocity = direction * bossSpeed;
            if (laserReady && !multidashReady)
            {
                // If both are ready in one frame the multidash goes first, and the laser follows
                // once the boss chases again.
                ChangeState(States.Teleporting);
            }
            if (multidashReady)
            {
                ChangeState(States.MultiDash);
            }
        }

        if(bossState == States.PreparingLasers)
        {
            prepareTimer -= Time.deltaTime;
            // With laserPrepTime 3 and laserReactionTime 1, the boss turns toward the player,
            // flattened to the horizontal, for the first 2 seconds, then holds that aim for the
            // last second. A Slerp factor of 1 gives the target rotation outright.
            if (prepareTimer > laserReactionTime)
            {
                Vector3 relativePos = player.transform.position - transform.position;
                relativePos.y = 0;
                Quaternion toRotation = Quaternion.LookRotation(relativePos);
                transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, 1);
            }
            if (prepareTimer <= 0)
            {
                laserIndicator.SetActive(false);
                audioSource.PlayOneShot(bossLaserAudio);
                ChangeState(States.ShootingLasers);
            }
        }

        if (bossState == States.ShootingLasers)
        {
            // Turns about the world up axis at rotationPerSecond degrees per second while
            // currentRotation counts down from totalRotation. With the defaults, 540 / 10 gives a
            // 54-second sweep of one and a half turns.
            transform.RotateAround(rb.position, Vector3.up, rotationPerSecond * Time.deltaTime);
            currentRotation -= rotationPerSecond * Time.deltaTime;

            leftStartPos = leftEye.transform.position;
            rightStartPos = rightEye.transform.position;
            // The point 30 units in front of the boss, where both beams end.
            laserTargetPos = transform.position + transform.TransformDirection(Vector3.forward) * 30.0f;
            leftEyeBeam.SetPosition(0, leftStartPos);
            leftEyeBeam.SetPosition(1, laserTargetPos);
            rightEyeBeam.SetPosition(0, rightStartPos);
            rightEyeBeam.SetPosition(1, laserTargetPos);

            // Both beams end at the same point, but the collider follows only the left beam. It
            // sits halfway along that beam, with its Z axis (direction 2) turned toward the eye by
            // LookAt, a radius of half the beam width (0.1) and a fixed height of 8.
            laserCollider.radius = laserWidth / 2;
            laserCollider.center = Vector3.zero;
            laserCollider.direction = 2;
            laserCollider.transform.position = leftStartPos + (laserTargetPos - leftStartPos) / 2;
            laserCollider.transform.LookAt(leftStartPos);
            laserCollider.height = 8;

            if (currentRotation <= 0)
            {
                leftEyeBeam.enabled = false;
                rightEyeBeam.enabled = false;
                ChangeState(States.Vulnerable);
            }
        }

        if (bossState == States.Vulnerable)
        {
            // If the timer runs out without a damaging hit, the boss goes straight back to
            // preparing lasers instead of chasing.
            vulnerableTimer -= Time.deltaTime;
            if (vulnerableTimer <= 0)
            {
                stunnedIcon.SetActive(false);
                ChangeState(States.PreparingLasers);
            }
        }

        if(bossState == States.Recovering)
        {
            currRecoveryTimer -= Time.deltaTime;
            if(currRecoveryTimer <= 0)
            {
                stunnedIcon.SetActive(false);
                rb.isKinematic = false;
                // Both attacks are marked not ready, so Chasing resumes with no attack pending.
                // The hit has already restarted the laser cooldown.
                laserReady = false;
                multidashReady = false;
                ChangeState(States.Chasing);
            }
        }

        if(bossState == States.Teleporting)
        {
            currentPosition = transform.position;
            if (goingUp)
            {
                // Each frame covers 10 × deltaTime of the remaining gap, about a sixth at 60
                // frames per second. The motion therefore eases out and may stop short when the
                // half-second flag flip comes.
                transform.position = Vector3.Lerp(currentPosition, airPosition, 10.0f * Time.deltaTime);
            }
            if (goingDown)
            {
                transform.position = Vector3.Lerp(currentPosition, spawnPosition, 10.0f * Time.deltaTime);
            }
        }
    }

    public IEnumerator TeleportToCenter()
    {
        teleportingBoss = true;
        currentPosition = transform.position;
        rb.isKinematic = true;
        goingUp = true;
        // The coroutine only flips flags on a timer while Update does the moving, so the rise and
        // the fall each last half a second.
        yield return new WaitForSeconds(.5f);
        goingUp = false;
        goingDown = true;
        yield return new WaitForSeconds(.5f);
        goingDown = false;
        teleportingBoss = false;
    }

    public IEnumerator WaitToPrepare()
    {
        // Polls every 0.1 seconds until TeleportToCenter clears teleportingBoss, so laser
        // preparation starts within about a tenth of a second of landing.
        while (teleportingBoss)
        {
            yield return new WaitForSeconds(.1f);
        }
        rb.isKinematic = false;
        ChangeState(States.PreparingLasers);
        // StopAllCoroutines runs after ChangeState, so it would also end any coroutine the new
        // state had started. PreparingLasers starts none.
        StopAllCoroutines();
    }

    public IEnumerator MultiDashCoroutine(int dashNumber)
    {
        inFirst = true;
        // Each pass aims at the player's current position, sets the velocity once and waits. The
        // defaults give 5 dashes 3 seconds apart, 15 seconds in all.
        for (int i = 0; i < dashNumber; i++)
        {
            animator.Play("atk2", -1, 0f);
            audioSource.PlayOneShot(bossDashAudio);
            direction = (player.transform.position - transform.position).normalized;
            lookVector = player.transform.position - transform.position;
            lookVector.y = transform.position.y;
            gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            rb.velocity = direction * multiDashSpeed;
            yield return new WaitForSeconds(timeBetweenDashes);
        }
        // The multidash cooldown restarts only here, after the last dash. Clearing inFirst lets
        // MultiDashChecker send the boss back to Chasing.
        curMultidashCooldown = multidashCooldown;
        multidashReady = false;
        inFirst = false;
    }

    public IEnumerator MultiDashChecker()
    {
        while (inFirst)
        {
            yield return new WaitForSeconds(.1f);
        }
        ChangeState(States.Chasing);
        StopAllCoroutines();
    }

    public void ChangeState(States state)
    {
        animator.enabled = true;
        bossState = state;
        // Every state change freezes all rotation axes. MultiDash and Recovering then also freeze
        // Y position, and PreparingLasers freezes everything.
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;
        // The shield comes back on every change except into Recovering. VulnerableState hides it
        // again right after, so it stays down only from the stun until the boss leaves Recovering.
        if (!bossShield.activeSelf && state != States.Recovering)
        {
            bossShield.SetActive(true);
        }

        switch (state)
        {
            case States.Chasing:
                animator.SetInteger("animation", 13);
                break;
            case States.Vulnerable:
                VulnerableState();
                break;
            case States.PreparingLasers:
                animator.enabled = false;
                PreparingLasers();
                animator.SetInteger("animation", 0);
                break;
            case States.ShootingLasers:
                ShootingLasers();
                animator.enabled = false;
                break;
            case States.MultiDash:
                MultiDash();
                break;
            case States.Recovering:
                Recovering();
                break;
            case States.Teleporting:
                Teleporting();
                break;
        }
    }

    public void ManageCooldowns()
    {
        // Runs only in Chasing and MultiDash, so time spent teleporting, aiming, sweeping or
        // stunned does not count. With laserCooldown 30, the laser needs 30 seconds in those two
        // states.
        if (!laserReady)
        {
            curLaserCooldown -= 1 * Time.deltaTime;
            if (curLaserCooldown <= 0)
            {
                laserReady = true;
            }
        }
        if (!multidashReady)
        {
            curMultidashCooldown -= 1 * Time.deltaTime;
            if (curMultidashCooldown <= 0)
            {
                multidashReady = true;
            }
        }
    }

    public void PreparingLasers()
    {
        // Snaps the boss back to its spawn position and rotation and holds it kinematic and fully
        // frozen, so the sweep turns it in place.
        gameObject.transform.SetPositionAndRotation(spawnPosition, spawnRotation);
        rb.constraints = RigidbodyConstraints.FreezeAll;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        laserIndicator.SetActive(true);
        prepareTimer = laserPrepTime;
    }

    public void ShootingLasers()
    {
        leftEyeBeam.enabled = true;
        rightEyeBeam.enabled = true;
        laserCollider.enabled = true;
        currentRotation = totalRotation;
    }

    public void VulnerableState()
    {
        stunnedIcon.SetActive(true);
        rb.isKinematic = false;
        bossShield.SetActive(false);
        vulnerableTimer = vulnerableLength;
        laserCollider.enabled = false;
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Only a player in the Dashing state hurts the boss, and only while it is Vulnerable.
            // A non-dashing touch while Vulnerable does nothing, and a touch in any other state
            // costs the player 10 life.
            if (bossState == States.Vulnerable)
            {
                if (collision.gameObject.GetComponent<PlayerBase>().currentState == PlayerBase.PlayerState.Dashing)
                {
                    animator.Play("damage", -1, 0f);
                    audioSource.PlayOneShot(bossHurtAudio);
                    curLaserCooldown = laserCooldown;
                    bossHealth--;
                    // Destroy inside BossDeath takes effect at the end of the frame, so the
                    // knockback and the change to Recovering below still run on the killing hit.
                    if (bossHealth == 0)
                    {
                        BossDeath();
                    }
                    player.GetComponent<PlayerBase>().EnterState(PlayerBase.PlayerState.KnockedBack);
                    ChangeState(States.Recovering);
                }
            }
            else
            {
                GameController.instance.PlayerLife -= 10;
                // The push uses direction as last set by chasing or dashing, not the contact
                // point. During the laser states it is whatever the boss last moved along.
                player.GetComponent<Rigidbody>().AddForce(direction * bossKnockback);
            }
        }
    }

    public void MultiDash()
    {
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationY;
        StartCoroutine(MultiDashCoroutine(numberOfDashes));
        StartCoroutine(MultiDashChecker());
    }

    /// <summary>
    /// Aims and launches exactly like one step of MultiDashCoroutine, but without its animation,
    /// sound or wait.
    /// </summary>
    public void Dash()
    {
        direction = (player.transform.position - transform.position).normalized;
        lookVector = player.transform.position - transform.position;
        lookVector.y = transform.position.y;
        gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        rb.velocity = direction * multiDashSpeed;
    }

    public void Recovering()
    {
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationY;
        currRecoveryTimer = recoveryTimer;
    }

    public void Teleporting()
    {
        StartCoroutine(TeleportToCenter());
        StartCoroutine(WaitToPrepare());
    }

    public void BossDeath()
    {
        animator.Play("die1");
        Destroy(gameObject);
        GameController.instance.scoreVars.bossScore += bossScore;
        GameController.instance.PlayerScore += bossScore;
        // The score text is written after bossScore is added, so it shows the total with this boss.
        GameController.instance.scoreText.text = "Score: " + GameController.instance.PlayerScore.ToString();
        // Wave 20 ends the run: the score screen is shown and the stage and wave counters in
        // scoreVars go back to 0.
        if (GameController.instance.scoreVars.currentWave == 20) {
            GameStateController.instance.showScore();
            GameController.instance.scoreVars.stageNumber = 0;
            GameController.instance.scoreVars.currentWave = 0;
        }
    }
}
