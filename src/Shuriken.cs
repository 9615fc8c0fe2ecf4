/*
 * A spinning projectile that flies outward at a fixed angle set by its id, destroys EnemySamurai
 * enemies it passes through with an explosion, and is destroyed by walls.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour
{
    public float rotationSpeed;
    public float velocity;
    public float timeAlive;
    public float curTime;
    public int id;
    public int shurikenAmount;

    public bool pierce = true;
    public GameObject player;
    public GameObject enemy;

    void Start()
    {
        // These override inspector values; rotationSpeed is degrees per frame, since Rotate below
        // is not scaled by time.
        rotationSpeed = -35;
        velocity = 25;
        timeAlive = 90;

        player = GameObject.Find("Player");
        enemy = GameObject.Find("Footman");
    }

    // Update is called once per frame
    void Update()
    {
        ActivateShuriken();
    }

    public void ActivateShuriken()
    {
        this.gameObject.transform.Rotate(0, rotationSpeed, 0, Space.World);
        Move();
        curTime++;
    }

    private void Move()
    {
        // Integer division: 8 shurikens give 45 degrees, so id 3 flies at 135 around Y; 7 give 51,
        // and 0 throws DivideByZeroException.
        float angle = 360 / shurikenAmount;
        for (int i = 0; i <= shurikenAmount; i++)
        {
            float myAngle = id * angle;
            Vector3 shurikenVelocity = Quaternion.AngleAxis(myAngle, Vector3.up) * Vector3.forward;
            GetComponent<Rigidbody>().velocity = shurikenVelocity * velocity;
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        // The boss is tagged Enemy too but is no EnemySamurai; shurikens pass it by.
        if (col.gameObject.tag == "Enemy" && col.GetComponent<EnemySamurai>()){
            col.GetComponent<EnemySamurai>().DestroyEnemy(30);
            GameController.instance.Explode(transform.position, player.transform.rotation);
        }
        if (col.gameObject.tag == "Wall"){Destroy(gameObject);}
    }
}
