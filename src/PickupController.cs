using UnityEngine;

public class PickupController : MonoBehaviour
{
    /// <summary>
    /// Pickups spawn about every 25 seconds of counted time.
    /// </summary>
    private float timeToNextPickup = 25;
    public GameObject[] pickups;
    public float timePassed;
    Vector3 center;
    public bool pickupsAvailable;
    public bool pickUp;
    [Range(0, 10)]
    public float maxRange;
    GameObject tutorialController;

    // Start is called before the first frame update
    void Start()
    {
        center = transform.position;
        tutorialController = GameObject.Find("TutorialController");
    }

    // Update is called once per frame
    void Update()
    {
        if (pickUp && !tutorialController.GetComponent<TutorialController>().tutorialActive)
        {
            // RandomCircle ignores the 5 passed here and uses a radius between 0 and maxRange.
            Vector3 pos = RandomCircle(center, 5.0f);
            GameObject pick = pickups[Random.Range(0, pickups.Length)];
            Quaternion fix = new Quaternion();
            if (pick.gameObject.name != "HeroShurikenPickup")
            {
                fix = new Quaternion(-1, 0, 0, 1);
            }

            Instantiate(pick, pos, fix);
            // pickUp is the request flag; clearing it lets FixedUpdate start counting again.
            pickUp = false;
            
        }

    }
    private Vector3 RandomCircle(Vector3 center, float radius)
    {
        radius = Random.Range(0, maxRange);
        //Random angle
        float angle = Random.value * 360;

        //position
        Vector3 pos;

        pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
        pos.y = center.y;
        pos.z = center.z + radius * Mathf.Cos(angle * Mathf.Deg2Rad);

        return pos;
    }

    private void FixedUpdate()
    {
         // Reads the wave before NextWave; this assumes NextWave is at least 1.
         WaveController.Wave currentWave = WaveController.instance.waves[WaveController.instance.NextWave - 1];
        // Counting runs unless the tutorial is active and pickupsAvailable is also set.
        if (!tutorialController.GetComponent<TutorialController>().tutorialActive || !pickupsAvailable)
        {
            //Counts up while no pickup is pending and the wait time has not run out
            if (!pickUp && timePassed <= timeToNextPickup)
            {
                //if there is no boss and the wave has no boss fight
                if (currentWave.bossPrefab == null && !currentWave.hasBossfight)
                {
                    // Time counts only in waves without a boss, so pickups stop spawning during
                    // boss fights.
                    timePassed += Time.deltaTime;
                }

                
            }
            else
            {
                //set it true again
                pickUp = true;
                //and reset the time again
                timePassed = 0;

            }
        }
            
        


    }
}
