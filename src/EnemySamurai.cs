/*
 * Drives a melee enemy through a repeating attack cycle. It chases until within aggroRange, winds
 * up, then either dashes in a straight line or spins across the floor, and stands vulnerable
 * before chasing again. spinningEnemy chooses between the dash and the spin. Each state uses the
 * base class's enteringState flag for its first-tick setup and its wait timer for the pauses.
 */
using UnityEngine;

public class EnemySamurai : EnemyBehaviourScript
{
    //Strength of the dash towards the player
    [Header("Dash settings")]
    public float dashSpeed;
    public float dashLength;

    [Header("Spin enemy settings")]
    public bool spinningEnemy;
    public GameObject spinEffect;
    public float spinnerWindupTime;
    public float spinningSpeed;
    public float spinningTime;
    public float spinningMovementSpeed;

    protected float spinTimer;

    Vector3 startPos;
    Vector3 targetPos;

    float windupSpinningSpeed = 100.0f;

    [Header("Audio")]
    public AudioClip grunt1;

    [Header("Audio")]
    public AudioClip grunt2;

    [Header("Audio")]
    public AudioClip grunt3;

    [Header("Audio")]
    public AudioClip grunt4;

    AudioSource audioSource;
    protected override void Start()
    {
        base.Start();

        // Set directly rather than through EnterState, so ClosingIn's first-tick setup is skipped
        // and the animation is started here instead.
        currentState = EnemyState.ClosingIn;
        animator.SetInteger("animation", 13);

        audioSource = GetComponent<AudioSource>();
    }

    protected override void Update()
    {
        base.Update();
    }

    void OnDrawGizmos()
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
        if (enteringState == true)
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
            // Turns at 100 degrees a second while the windup timer runs.
            transform.Rotate(Vector3.up * (Time.deltaTime * windupSpinningSpeed));

        }
        else
        {
            animator.SetInteger("animation", 11);
        }

        if (doneWaiting)
        {
            // The aim is fixed here, so the dash or spin heads to where the player stood when the
            // windup ended, not where the player goes next.
            startPos = gameObject.transform.position;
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
        if (enteringState == true)
        {
            RandomEnemySound();
            gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            rb.velocity = Vector3.zero;
            enteringState = false;
        }

        animator.SetInteger("animation", 2);

        gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        rb.velocity = direction * dashSpeed;

        // Besides this distance check, hitting the player or a wall ends the charge in the base
        // OnCollisionEnter. With dashSpeed 20 and dashLength 10, the dash lasts about half a
        // second.
        if (Vector3.Distance(transform.position, startPos) >= dashLength)
        {
            EndCharge();
        }
    }

    protected override void SpinAttack()
    {
        if (enteringState == true)
        {
            animator.SetInteger("animation", 0);
            RandomEnemySound();
            gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            rb.velocity = Vector3.zero;
            enteringState = false;
        }

        spinEffect.SetActive(true);

        transform.Rotate(Vector3.up * (Time.deltaTime * spinningSpeed));
        // Movement follows desiredDirection, not the aim captured in WindUp.
        rb.velocity = desiredDirection * spinningMovementSpeed;

        // Called from FixedUpdate, where Time.deltaTime is the fixed step, so spinTimer counts
        // physics time.
        spinTimer += Time.deltaTime;

        if (spinTimer >= spinningTime)
        {
            spinEffect.SetActive(false);
            // Clearing the timer here lets the next spin run for its full spinningTime.
            spinTimer = 0.0f;
            EndCharge();

        }

    }

    private void RandomEnemySound()
    {
        // Reseeds Unity's shared generator from the current millisecond, 0 to 999, before each
        // pick.
        Random.InitState(System.DateTime.Now.Millisecond);

        // The upper bound is exclusive, so this yields 1 to 4 and the default case is never
        // reached.
        switch (Random.Range(1, 5))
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

    protected override void Vulnerable()
    {
        if (enteringState == true)
        {
            animator.SetInteger("animation", 6);

            WaitForTime(timeVulnerable);
            rb.velocity = Vector3.zero;
            enteringState = false;

        }

        // After timeVulnerable seconds the cycle starts over with a chase.
        if (doneWaiting)
        {
            EnterState(EnemyState.ClosingIn);
        }
    }

}
