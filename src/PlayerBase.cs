/*
 * Drives the player from mouse input through a per-frame state machine. Input picks a state, and
 * the matching state method does one-time setup while enteringState is set, then runs every frame.
 * Cooldown and wait timers tick alongside it. Holding the button walks toward the cursor and a
 * quick tap dashes toward it; a wall, a second tap or reaching the dash length ends the dash.
 * Update's order matters, since a state chosen by input is entered by StateMachine in the same
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerBase : MonoBehaviour
{
    public enum PlayerState
    {
        Idle,
        Walking,
        Dashing,
        Smashing,
        KnockedBack
    }

    [Header("Scriptable Playerstats")]
    public PlayerStats playerStats;

    private GameObject tutorialController;

    /// <summary>
    /// Longest press, in seconds, that still counts as a tap and starts a dash on release.
    /// </summary>
    public float tapThreshold = 0.2f;
    [Header("Dash settings")]
    public float dashSpeed;
    public float minDashLength;

    [HideInInspector]
    public bool dashInvulnerable;

    [HideInInspector]
    public Rigidbody rb;
    protected Animator animator;
    /// <summary>
    /// Set by EnterState and cleared by the state method after its setup, so setup runs once per
    /// entry.
    /// </summary>
    protected bool enteringState;
    protected bool doneWaiting;

    [Header("walk settings")]
    public bool variableDash = true;
    [Header("walk settings")]
    public bool canDash  = true;
    [Header("walk settings")]
    public bool canWalk  = true;

    private Vector3 mouseWorldPos;
    private Vector3 startPos;
    private Vector3 targetPos;
    private Vector3 direction;
    private bool onCooldown;
    private float cooldownTimer;
    private float dashLength;
    private float clickTimer;
    private bool UIClicked;
    private float waitTime;

    public AudioClip dash1;
    private AudioSource audioSource;

    public PlayerState currentState;

    protected virtual void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        animator = gameObject.GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

    }

    private void Update()
    {
        InputManager();
        DashCooldown();
        StateMachine();

        UIIsNotClicked();
        Wait();
    }

    protected void InputManager()
    {

        //input for walking
        if (Input.GetMouseButton(0))
        {
            // Walking starts on the first held frame, so a tap also passes through Walking before
            // its release turns it into a dash; a knocked-back or dashing player keeps its state.
            if (currentState != PlayerState.Walking && currentState != PlayerState.Dashing && currentState != PlayerState.KnockedBack)
            {
                EnterState(PlayerState.Walking);
            }
            clickTimer += Time.deltaTime;
        }

        //Input for LMB release
        if (Input.GetMouseButtonUp(0))
        {

            if(currentState != PlayerState.KnockedBack)
            {
                //Checks if you tab or dash and enables states
                if (clickTimer <= tapThreshold && onCooldown == false && currentState != PlayerState.Dashing)
                {
                    EnterState(PlayerState.Dashing);
                }
                else if (currentState == PlayerState.Dashing)
                {
                    // A release during a dash ends it as a wall would, cooldown and all.
                    EndDash();
                }
                else
                {
                    // A press longer than tapThreshold, such as 0.3 s against 0.2, or a tap during
                    // cooldown, ends here and stops the player.
                    EnterState(PlayerState.Idle);
                }
            }
            clickTimer = 0;

            

        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Wall" || col.gameObject.tag == "Obstacle")
        {
            if(currentState == PlayerState.Dashing)
            {
                EndDash();
            }
        }

        // Once a sliced enemy is touched, the two colliders stop colliding for good, so the player
        // passes through its remains.
        if (col.gameObject.tag == "enemySliced")
        {
            Physics.IgnoreCollision(col.collider, gameObject.GetComponent<Collider>());
        }
    }

    /// <summary>
    /// True only when the first collider under the cursor, at any distance, is tagged Floor.
    /// </summary>
    protected bool RaycastFloor()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.transform.tag == "Floor"){

            return true;

        }
         return false;
    }

    private void StateMachine()
    {
        // Smashing has no case, so nothing runs in that state; with canWalk or canDash false the
        // state is kept but its method, setup included, waits until the flag is set.
        switch (currentState)
        {
            case PlayerState.Idle:
                Idle();
                break;

            case PlayerState.Walking:
               if(canWalk){ Walk();}
                break;

            case PlayerState.Dashing:
                if(canDash) {Dash();}
                break;
            case PlayerState.KnockedBack:
                KnockedBack();
                break;
        }
    }


    protected virtual void Idle()
    {
        if (enteringState == true)
        {
            rb.velocity = Vector3.zero;
            animator.SetInteger("animation", 0);
            enteringState = false;
        }
    }

    /// <summary>
    /// Holds the player for 0.3 s, invulnerable, then returns to Idle; Wait, run later in Update,
    /// counts the time down.
    /// </summary>
    protected virtual void KnockedBack()
    {
        if (enteringState == true)
        {
            WaitForTime(0.3f);
            dashInvulnerable=true;
            animator.SetInteger("animation", 0);
            enteringState = false;
        }

        if(doneWaiting == true)
        {
            dashInvulnerable= false;
            EnterState(PlayerState.Idle);
        }
    }

    protected virtual void Walk()
    {
        if (enteringState == true)
        {
            animator.SetInteger("animation", 13);
            enteringState = false;        
        }

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // If the ray hits nothing the previous cursor point is reused; keeping the player's own
        // height makes the direction flat.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            mouseWorldPos = new Vector3(hit.point.x, gameObject.transform.position.y, hit.point.z);
        }

        direction = (mouseWorldPos - transform.position).normalized;
        
        //Rotating the player to the targeted mouse position
        gameObject.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);

        rb.velocity = direction * playerStats.walkingSpeed;
    }

    /// <summary>
    /// Setup picks the direction and length once; each frame after that drives the rigidbody at
    /// dashSpeed and ends the dash when the straight-line distance from the start reaches
    /// dashLength.
    /// </summary>
    protected virtual void Dash()
    {
        if (enteringState == true)
        {
            dashInvulnerable = true;
            GameController.instance.enemyDestroyed = false;

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                mouseWorldPos = new Vector3(hit.point.x, gameObject.transform.position.y, hit.point.z);
            }

            startPos = gameObject.transform.position;
            direction = (mouseWorldPos - startPos).normalized;

            float distanceToClick = Vector3.Distance(mouseWorldPos, startPos);
                       
            audioSource.PlayOneShot(dash1);

            // With dashDistance 6 and minDashLength 2, a tap 10 units away dashes 6, one 1 unit
            // away dashes 2, and one 4 away dashes 4. With variableDash off, every dash is
            // dashDistance long.
            if (variableDash == true)
            {
                if (distanceToClick > playerStats.dashDistance)
                {
                    dashLength = playerStats.dashDistance;
                }
                else if (distanceToClick < minDashLength)
                {
                    dashLength = minDashLength;
                }
                else
                {
                    dashLength = distanceToClick;
                }
            }
            else
            {
                dashLength = playerStats.dashDistance;
            }


            animator.SetInteger("animation", 13);
            enteringState = false;
        }

        //Rotating the player to the targeted mouse position
        gameObject.transform.rotation =  Quaternion.LookRotation(direction, Vector3.up);

        rb.velocity = direction * dashSpeed;

        if (Vector3.Distance(transform.position, startPos) >= dashLength)
        {
            EndDash();
        }
    }

    /// <summary>
    /// Counts up after EndDash; with dashCooldown 0.5 and 60 fps, about 30 frames pass before the
    /// frame that clears onCooldown and allows the next tap-dash.
    /// </summary>
    protected void DashCooldown()
    {

        if(onCooldown == true && cooldownTimer < playerStats.dashCooldown)
        {
            cooldownTimer += Time.deltaTime;
        }

        else if(onCooldown == true)
        {
            onCooldown = false;
            cooldownTimer = 0;
        }

    }

    /// <summary>
    /// Every end of a dash reports dashMissed, whether it ended by length, a wall or a tap.
    /// </summary>
    protected void EndDash()
    {
        rb.velocity = Vector3.zero;
        onCooldown = true;
        GameController.instance.dashMissed();
        EnterState(PlayerState.Idle);
        dashInvulnerable=false;
    }


    /// <summary>
    /// Only records the state; its setup runs on the next StateMachine call, in this same frame
    /// when called from InputManager, or next frame when called from inside a state method.
    /// </summary>
    public void EnterState(PlayerState state)
    {
        enteringState = true;
        currentState = state;
    }

    //Ignore raycasting on player layer
    private int Layermask()
    {
        // 1 << 8 is 256; inverting it sets every bit but bit 8, so a raycast with this mask skips
        // only layer 8.
        int layerMask = 1 << 8;
        layerMask = ~layerMask;

        return layerMask;
    }

    /// <summary>
    /// Looks only at the first touch, and only in the frame it begins; UIClicked keeps its value at
    /// every other time.
    /// </summary>
    private void UIIsNotClicked()
    {
        if (Input.touchCount > 0) //if there is any touch
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began) //checking the touch phase
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    //statement to check if UI is clicked or not
                    UIClicked=true;
                }
                else
                {
                    UIClicked=false;
                }
            }
        }
    }
    /// <summary>
    /// Starts a countdown that Wait decrements each frame; doneWaiting turns true on the first
    /// frame waitTime is at or below zero, so 0.3 s at 60 fps takes about 19 frames.
    /// </summary>
    protected void WaitForTime(float time)
    {
        doneWaiting = false;
        waitTime = time;
    }
    protected void Wait()
    {
        // The amount of time to wait before we call the function
        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
        }
        else if (!doneWaiting || waitTime <= 0)
        {
            doneWaiting = true;
        }
    }
}
