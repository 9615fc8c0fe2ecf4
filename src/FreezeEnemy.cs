/*
 * Lets an enemy be stopped during the game's freeze and be cut down by the player while it is
 * stopped. While enabled it listens to GameController's Freeze and Unfreeze events, and freezing
 * disables the enemy script and animator and makes the rigidbody kinematic. A player touching a
 * frozen enemy marks it killed and shows a slash sprite. The kill is carried out only on unfreeze,
 * with an explosion, DestroyEnemy and a push on nearby bodies.
 */
using UnityEngine;

public class FreezeEnemy : MonoBehaviour
{

    public GameObject slashSprite;
    private CapsuleCollider hitbox;
    private EnemyBehaviourScript baseScript;
    private GameObject player;
    private Animator animator;
    private Rigidbody rb;

    private AudioSource audioSource;

    [Header("Audio")]
    public AudioClip slashSfx;

    bool killed;
    Quaternion killDirection;
    private void OnEnable()
    {
        GameController.Freeze += FreezeMe;
        GameController.Unfreeze += UnfreezeMe;
        // An enemy enabled while a freeze is already on would miss the Freeze event, so it freezes
        // itself here.
        if (GameController.frozen == true)
            FreezeMe();
    }

    private void OnDisable()
    {
        GameController.Freeze -= FreezeMe;
        GameController.Unfreeze -= UnfreezeMe;
    }

    // Use this for initialization
    void Awake()
    {
        player = GameObject.Find("Player");
        hitbox = gameObject.GetComponent<CapsuleCollider>();
        baseScript = gameObject.GetComponent<EnemyBehaviourScript>();
        animator = gameObject.GetComponent<Animator>();
        rb = gameObject.GetComponent<Rigidbody>();
        audioSource = gameObject.GetComponent<AudioSource>();

        // Replaces the prefab reference with a copy under GameUI, so each enemy shows its own
        // slash.
        slashSprite = Instantiate(slashSprite, GameObject.Find("GameUI").transform);
        slashSprite.SetActive(false);

    }

    void Update()
    {

    }

    void OnCollisionEnter(Collision col)
    {
        if (GameController.frozen == true && col.gameObject.tag == "Player")
        {
            killed = true;
            // Turning the hitbox off keeps the player from triggering the kill again while the
            // freeze lasts.
            hitbox.enabled = false;

            audioSource.PlayOneShot(slashSfx);
            killDirection = player.transform.rotation;
            slashSprite.SetActive(true);
            slashSprite.GetComponent<SlashSprite>().rootPosition = gameObject.transform.position;
            slashSprite.GetComponent<SlashSprite>().GetComponent<RectTransform>().Rotate(new Vector3(0, 0, -player.transform.rotation.eulerAngles.y));
        }
    }

    void FreezeMe()
    {
        baseScript.enabled = false;
        animator.enabled = false;
        rb.isKinematic = true;
    }

    void UnfreezeMe()
    {
        baseScript.enabled = true;
        animator.enabled = true;
        rb.isKinematic = false;
        if (killed == true)
        {
            // The hitbox comes back on before the kill is carried out, undoing the change made
            // when the player struck.
            hitbox.enabled = true;
            GameController.instance.Explode(gameObject.transform.position, killDirection);
            baseScript.DestroyEnemy(killDirection.eulerAngles.y);
            ExplosionForce();
            killed = false;
            slashSprite.SetActive(false);
        }

    }

    void ExplosionForce()
    {
        // get center of this box
        var colliderCenter = transform.position;

        // use center to get the overlaped colliders
        var resultArray = Physics.OverlapSphere(colliderCenter, 0.5f);

        foreach (Collider col in resultArray)
        {
            // get the rigidbody of the overlaped colliders
            var affectedObject = col.GetComponent<Rigidbody>();
            if (affectedObject != null)
            {
                // Force 100 with a 0.5 radius, matching the overlap sphere. This enemy's own
                // rigidbody is among those pushed if its collider lies in the sphere.
                affectedObject.AddExplosionForce(100.0F, colliderCenter, 0.5f);
            }
        }
    }

}
