/*
 * Spawns pickups around a set of points, each on its own timer. A point marked usedUp counts down
 * and then becomes available. On the next frame it either places a random pickup nearby or, if the
 * player is within range, waits playerNearTimer and tries again. Outside the tutorial, pickups are
 * scattered within the range's radius and parented to the point.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewPickupController : MonoBehaviour
{
    [System.Serializable]
    public class SpawnPoint
    {
        public float spawnRate;
        public Transform position;
        public bool usedUp;
        public float timer;
        public GameObject[] pickups;
    }
    [Range(10, 25)]
    public float minSpawnRate;
    [Range(15, 35)]
    public float maxSpawnrate;

    public GameObject player;
    [SerializeField] private float playerNearTimer;
    [SerializeField] private float rangeSqr;
    public TutorialController tutorialController;

    public GameObject[] pickups;
    public SpawnPoint[] spawnPoints;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        // The scene's own TutorialController is destroyed on a reload; the kept one stays.
        tutorialController = TutorialController.Instance;
        foreach (SpawnPoint p in spawnPoints)
        {
            // A spawnRate of 0 means one is picked between minSpawnRate and maxSpawnrate. Every
            // point starts used up, so its first pickup comes after a full spawnRate.
            if (p.spawnRate == 0) p.spawnRate = Random.Range(minSpawnRate, maxSpawnrate);
            if (p.pickups.Length == 0) p.pickups = pickups;
            p.timer = p.spawnRate;
            p.usedUp = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        spawnPickups();
    }

    void spawnPickups()
    {
        foreach (SpawnPoint p in spawnPoints)
        {
            if (p.usedUp)
            {
                p.timer -= Time.deltaTime;
                if (p.timer <= 0)
                {
                    p.timer = p.spawnRate;
                    p.usedUp = false;
                }
            }
            else
            {
                // Comparing squared distances avoids a square root. With rangeSqr 25, the player
                // counts as near within 5 units.
                float distance = (p.position.position - player.transform.position).sqrMagnitude;
                if (distance < rangeSqr)
                {
                    // A nearby player cancels this spawn. Once playerNearTimer runs out, the point
                    // becomes available again and retries on the next frame.
                    p.timer = playerNearTimer;
                    p.usedUp = true;
                }
                else
                {
                    choicePickUp(p.position.position, p);
                    // The point is marked used even when choicePickUp spawns nothing during the
                    // tutorial, so a full spawnRate passes before the next try.
                    p.usedUp = true;
                }
            }
        }
    }

    void choicePickUp(Vector3 position, SpawnPoint p)
    {
        if (!tutorialController.GetComponent<TutorialController>().tutorialActive)
        {
            // rangeSqr is a squared distance; its root is the scatter radius.
            Vector3 pos = RandomCircle(position, Mathf.Sqrt(rangeSqr));
            // Picks from the point's own pickups, which Start fills from the shared list when empty.
            GameObject pick = p.pickups[Random.Range(0, p.pickups.Length)];
            Quaternion fix = new Quaternion();
            // Every prefab except HeroShurikenPickup is spawned tilted about the X axis.
            if (pick.gameObject.name != "HeroShurikenPickup")
            {
                fix = new Quaternion(-1, 0, 0, 1);
            }

            GameObject newPickup = Instantiate(pick, pos, fix); 

            newPickup.transform.SetParent(p.position);
        }
    }

    private Vector3 RandomCircle(Vector3 center, float outerRadius)
    {
        // The radius is uniform rather than weighted by area, so pickups land more often near the
        // centre.
        float radius = Random.Range(0, outerRadius);

        //Random angle
        float angle = Random.value * 360;

        //position
        Vector3 pos;

        pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
        pos.y = center.y;
        pos.z = center.z + radius * Mathf.Cos(angle * Mathf.Deg2Rad);

        return pos;
    }
}
