/*
 * Runs a per-enemy state machine and resolves contact between the enemy and the player.
 * FixedUpdate dispatches on currentState to virtual per-state methods that subclasses override,
 * while Update counts down the timer started by WaitForTime and sets doneWaiting when it runs out.
 * EnterState raises enteringState so the next state method can do one-time setup on its first tick
 * and then clear the flag. A collision with the player either kills the enemy through
 * DestroyEnemy, which awards score, shows a pooled multiplier label and hands the enemy to
 * WaveController, or damages and knocks back the player.
 */
using UnityEngine;

public class EnemyBehaviourScript : MonoBehaviour
{
    public enum EnemyState
    {
        Idle,
        Vulnerable,
        ClosingIn,
        WindUp,
        Charging,
        SpinAttack
    }
    private float distanceFromPlayer;
    public GameObject player;

    public float aggroRange = 5.0f;

    public float heightPopupText = 1.0f;
    //Time showing exclamation mark
    public float timeExclamationMark;
    //Time being vulnerable before starting a new pattern
    public float timeVulnerable;
    //Time charging being windup time
    public float chargeWindupTime;

    //Movement speed
    public float walkingSpeed = 5.0f;
    //Time after seeing player before boss will start to do stuff
    public float reactionTime = 2.0f;

    public int scorePoints;
    public float knockbackForce;

    /// <summary>
    /// ClosingIn and the samurai's spin move along this vector rather than along direction, so
    /// where the enemy faces and where it travels can differ.
    /// </summary>
    [HideInInspector] public Vector3 desiredDirection;

    private float waitTime;
    /// <summary>
    /// Last aim toward the player written by a state method; the knockback in OnCollisionEnter
    /// pushes the player along it.
    /// </summary>
    protected Vector3 direction;

    protected bool doneWaiting;
    protected bool enteringState;
    protected Rigidbody rb;
    protected Animator animator;

    private bool aggro;

    private Vector3 targetPosition;
    private Vector3 currentPosition;

    public GameObject exclamationMark;

    private GameObject instantiatedObj;

    public GameObject tutorialController;

    public EnemyState currentState;

    /// <summary>
    /// player is found in Awake, which runs even while the behaviour is disabled: an enemy frozen
    /// as it leaves its pool can be killed before its Start has run.
    /// </summary>
    void Awake()
    {
        player = GameObject.Find("Player");
    }

    protected virtual void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        animator = gameObject.GetComponent<Animator>();

        tutorialController = GameObject.Find("TutorialController");
    }

    protected virtual void Update()
    {
        Wait();
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // A charge ends on hitting the player or a wall, before the damage checks below run.
        if (currentState == EnemyState.Charging)
        {
            if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Wall")
            {
                EndCharge();
            }
        }

        if (collision.gameObject.tag == "Player" && !GameController.frozen)
        {
            // && binds tighter than ||, so this reads (player dashing and enemy not spinning) or
            // invincible: a dash beats any attack except the spin.
            if (collision.gameObject.GetComponent<PlayerBase>().currentState == PlayerBase.PlayerState.Dashing && currentState != EnemyState.SpinAttack || GameController.instance.invincible == true)
            {
                Vector3 moveDir = gameObject.transform.position - player.transform.position;
                moveDir = moveDir.normalized;
                // Angle between the player's facing and the line from player to enemy, 0 to 180
                // degrees, passed through DestroyEnemy to RemoveEnemy as the hit angle.
                float rotation = Vector3.Angle(player.transform.forward, moveDir);

                DestroyEnemy(rotation);
                GameController.instance.Explode(transform.position, player.transform.rotation);
            }
            else if (player.GetComponent<PlayerBase>().dashInvulnerable == false || currentState == EnemyState.SpinAttack)
            {
                // Damage grows with the wave: with NextWave at 3 the player loses 13 life.
                GameController.instance.PlayerLife -= 10 + WaveController.instance.NextWave;
                CameraShake.Shake(0.25f, 0.8f);
                GameController.instance.AddMultiplierToScore();

                SoundController.instance.PlaySound(SoundController.instance.playerPain);
            }

            if (!GameController.instance.invincible)
            {
                // The condition reduces to: the player is not dashing, or the enemy is spinning.
                // The spin therefore pushes the player back even through a dash.
                if (player.GetComponent<PlayerBase>().currentState != PlayerBase.PlayerState.Dashing && currentState != EnemyState.SpinAttack ||
                    currentState == EnemyState.SpinAttack)
                {
                    collision.gameObject.GetComponent<Rigidbody>().velocity += direction * knockbackForce;
                    player.GetComponent<PlayerBase>().EnterState(PlayerBase.PlayerState.KnockedBack);
                }
            }
        }
    }

    void StateMachine()
    {
        switch (currentState)
        {
            case EnemyState.Idle:
                break;

            case EnemyState.Vulnerable:
                Vulnerable();
                break;

            case EnemyState.ClosingIn:
                ClosingIn();
                break;

            case EnemyState.WindUp:
                WindUp();
                break;

            case EnemyState.Charging:
                Charge();
                break;

            case EnemyState.SpinAttack:
                SpinAttack();
                break;
        }
    }

    protected virtual void FixedUpdate()
    {
        //Check for player
        CheckForPlayer();

        //StateMachine
        StateMachine();
    }

    protected virtual void Charge()
    {

    }

    protected virtual void Vulnerable()
    {
        
    }

    protected virtual void WindUp()
    {

    }

    protected virtual void ClosingIn()
    {
        if (enteringState == true)
        {
            animator.SetInteger("animation", 13);

            enteringState = false;
        }

        direction = (player.transform.position - transform.position).normalized;

        // Lerp clamps Time.time to at most 1, so after the first second of play the enemy turns to
        // face the player at once.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction, Vector3.up), Time.time);
        rb.velocity = desiredDirection * walkingSpeed;
    }

    protected virtual void EndCharge()
    {
        // Stopping first keeps the charge's speed from carrying into the Vulnerable pause.
        rb.velocity = Vector3.zero;
        EnterState(EnemyState.Vulnerable);
    }

    protected virtual void SpinAttack()
    {

    }

    void CheckForPlayer()
    {
        distanceFromPlayer = Vector3.Distance(transform.position, targetPosition);
    }

    public void DestroyEnemy(float rotationHit)
    {
        Vector3 playerPos = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);

        GameController.instance.enemyDestroyed = true;
        // Score scales with the current wave: 100 points in wave 3 adds 300, both to the total and
        // to killsScore.
        GameController.instance.AddScore(scorePoints * GameController.instance.scoreVars.currentWave);
        GameController.instance.AddMultiplier(1);

        GameController.instance.scoreVars.killsScore += scorePoints * GameController.instance.scoreVars.currentWave;

        GameObject damageText = WaveController.instance.GetPooledObject("damagetext");

        damageText.GetComponent<DamageNumber>().rootPosition = playerPos;

        if (GameController.instance.ScoreMultiplier >= 0)
        {
            damageText.gameObject.GetComponent<UnityEngine.UI.Text>().text = "x" + GameController.instance.ScoreMultiplier;

            // Any hue, at full saturation and a brightness from 0.5 to 1, shared by the multiplier
            // slider's text and fill.
            Color sliderColor = UnityEngine.Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f);

            GameController.instance.multiplier.GetComponent<RadialSlider>().valueText.color = sliderColor;
            GameController.instance.multiplier.GetComponent<RadialSlider>().sliderImage.color = sliderColor;
            damageText.gameObject.GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Random.ColorHSV();


        }


        GameController.instance.ResetMultiplierTimer();
        // Setting the state before RemoveEnemy means the object starts in ClosingIn whenever it
        // becomes active again.
        EnterState(EnemyState.ClosingIn);
        WaveController.instance.RemoveEnemy(gameObject, rotationHit);

        SoundController.instance.PlaySound(SoundController.instance.footmanDeath);
    }

    protected void WaitForTime(float time)
    {
        // Clearing doneWaiting here makes the caller's state hold until Wait has counted waitTime
        // down.
        doneWaiting = false;
        waitTime = time;
    }

    protected void Wait()
    {
        // Runs in Update on frame time, so a 1.5 second wait at 60 frames per second lasts about
        // 90 frames. The state methods in FixedUpdate see doneWaiting on the first physics step
        // after it flips.
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
        }
        else if(doneWaiting == false || waitTime <= 0)
        {
            doneWaiting = true;
        }
    }

    protected void EnterState(EnemyState state)
    {
        // The flag is raised even when re-entering the same state, so that state's setup runs
        // again.
        enteringState = true;

        currentState = state;
    }
}
