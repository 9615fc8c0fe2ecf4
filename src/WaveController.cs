/*
 * Runs the repeating wave loop and owns the enemy object pools. Start builds each pool as inactive
 * copies of its prefab. GetPooledObject hands out the first inactive copy, and RemoveEnemy
 * deactivates enemies to give them back. Update counts down, starts the SpawnWave coroutine, then
 * waits until no object tagged Enemy remains before WaveCompleted advances nextWave and resets the
 * countdown; the whole loop stops while the tutorial is active. Spawned enemies join
 * flockingEnemies, which FixedUpdate steers each physics step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveController : MonoBehaviour 
{
	public static WaveController instance;

    /// <summary>
    /// COUNTING means the countdown is running, SPAWNING means SpawnWave is in progress, and
    /// WAITING means spawning is done and the scene is polled for surviving enemies.
    /// </summary>
    public enum SpawnState { SPAWNING, WAITING, COUNTING };

	/// <summary>
	/// Copies created per pool in ObjectPoolInitialization. Pools never grow, so once every copy is
	/// active, further requests get null.
	/// </summary>
	[Header("Object Pool settings")]
    public int pooledAmountFootman;
    public int pooledAmountSpinurai;
    public int pooledAmountTutorialEnemies;
    public int pooledAmountSlicedFootman;
    public int pooledAmountSlicedSpinurai;
    public int pooledAmountDamageText;

    /// <summary>
    /// Seconds a sliced body stays active before DisableObject returns it to its pool.
    /// </summary>
    public float enemySliceDestroyTime;

    public GameObject footmanPrefab;            

	public GameObject footmanSlicedPrefab;

    public GameObject spinuraiPrefab;
    public GameObject spinuraiSlicedPrefab;
    public GameObject damageTextPrefab;

    public GameObject tutorialEnemyPrefab;

    /// <summary>
    /// Filled once in ObjectPoolInitialization; an object counts as free when it is inactive in the
    /// hierarchy.
    /// </summary>
    List<GameObject> pooledFootman;
    List<GameObject> pooledFootmanSliced;
	List<GameObject> pooledSpinurai;
    List<GameObject> pooledSpinuraiSliced;
    List<GameObject> pooledDamageTexts;
    /// <summary>
    /// Not a pool: it holds the enemies currently spawned, which SetDesiredPosition steers and
    /// RemoveEnemy takes out.
    /// </summary>
    List<GameObject> flockingEnemies;
    List<GameObject> pooledTutorialEnemies;

    /// <summary>
    /// Shown for waves with a boss and hidden for the others when each wave starts spawning.
    /// </summary>
    public GameObject bossHealthBar;

    /// <summary>
    /// Inside this class, Wave means this nested type, not the top-level Wave.
    /// </summary>
    [System.Serializable]
	public class Wave
	{
		public string name;
        public int numberOfFootman;
        public int numberOfSpinurai;
        public float rate;
        public bool hasBossfight;
        public GameObject bossPrefab;
	}

    [Header("Wave settings")]
    public float timeBetweenWaves = 5f;
    /// <summary>
    /// Seconds left until EnemyIsAlive next searches the scene.
    /// </summary>
    float searchCountdown = 1f;
    public Wave[] waves;
	public Transform[] spawnPoints;
	GameObject player;

    /// <summary>
    /// Zero-based index into waves of the wave to spawn next.
    /// </summary>
    public int nextWave;
    
    public SpawnState State
    {
        get
        {
            return state;
        }
    }
    /// <summary>
    /// One-based form of nextWave: index 0 gives 1.
    /// </summary>
    public int NextWave
    {
        get
        {
            return nextWave + 1;
        }
    }

    public float WaveCountdown
    {
        get
        {
            return waveCountdown;
        }
    }

	/// <summary>
	/// Seconds until the next wave spawns; set to timeBetweenWaves in Start and in WaveCompleted.
	/// </summary>
	float waveCountdown;
	SpawnState state = SpawnState.COUNTING;

    /// <summary>
    /// These are private and not serialized, so the Inspector doesn't show them and they stay 5 and
    /// 0.75.
    /// </summary>
    [Header("Flocking settings")]
    float separationDistance = 5f;
    float separationWeight = 0.75f;

    [Header("Tutorial settings")]
    public GameObject tutorialController;
    public GameObject SP1Side;
    public GameObject SP2Side;
    public GameObject SP1Front;
    public GameObject SP2Front;

    public float slicedBodyTime;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The first wave also waits a full timeBetweenWaves.
        waveCountdown = timeBetweenWaves;

        GameController.instance.NewWave();

        player = GameObject.Find("Player");

        // Replaces any Inspector value. Update reads the TutorialController component from this
        // object every frame, so the scene needs an object by that name.
        tutorialController = GameObject.Find("TutorialController");

        // The pools exist only after this, so SpawnEnemy and GetPooledObject can't be called
        // before Start.
        ObjectPoolInitialization();
    }

    void ObjectPoolInitialization()
    {
	    //Initialization 
        pooledFootman = new List<GameObject>();
        pooledFootmanSliced = new List<GameObject>();
        pooledSpinurai = new List<GameObject>();
        pooledSpinuraiSliced = new List<GameObject>();
        pooledDamageTexts = new List<GameObject>();
        pooledTutorialEnemies = new List<GameObject>();
        flockingEnemies = new List<GameObject>();


		for (int i = 0; i < pooledAmountFootman; i++)
        {
			// Every pooled copy is parented under the scene object PooledGameObjects, which is
			// looked up by name on each iteration.
			GameObject footman = Instantiate(footmanPrefab, GameObject.Find("PooledGameObjects").transform);

            footman.SetActive(false);
            pooledFootman.Add(footman);
        }

        for (int i = 0; i < pooledAmountSlicedFootman; i++)
        {
            GameObject footmanSliced = Instantiate(footmanSlicedPrefab, GameObject.Find("PooledGameObjects").transform);

            footmanSliced.SetActive(false);
            pooledFootmanSliced.Add(footmanSliced);
        }

		for (int i = 0; i < pooledAmountSpinurai; i++)
        {
            GameObject spinura = Instantiate(spinuraiPrefab, GameObject.Find("PooledGameObjects").transform);

            spinura.SetActive(false);
            pooledSpinurai.Add(spinura);
        }
        for (int i = 0; i < pooledAmountSlicedSpinurai; i++)
        {
            GameObject spinuraiSliced = Instantiate(spinuraiSlicedPrefab, GameObject.Find("PooledGameObjects").transform);

            spinuraiSliced.SetActive(false);
            pooledSpinuraiSliced.Add(spinuraiSliced);
        }

        for (int i = 0; i < pooledAmountDamageText; i++)
        {
            // Damage texts are parented under GameUI instead.
            GameObject damageText = Instantiate(damageTextPrefab, GameObject.Find("GameUI").transform);

            damageText.SetActive(false);
            pooledDamageTexts.Add(damageText);
        }

        for (int i = 0; i < pooledAmountTutorialEnemies; i++)
        {
            GameObject tutorialEnemy = Instantiate(tutorialEnemyPrefab, GameObject.Find("PooledGameObjects").transform);

            tutorialEnemy.SetActive(false);
            pooledTutorialEnemies.Add(tutorialEnemy);
        }
    }

    /// <summary>
    /// Zeroes the velocity of the first two children's Rigidbodies, then copies the world positions
    /// and rotations of footmanSlicedPrefab and its two children. Sliced spinurai get this same
    /// pose, so a reused body starts from the prefab pose. The object needs at least two children
    /// with Rigidbodies.
    /// </summary>
    void ResetSlicedObject(GameObject slicedObject)
    {
        slicedObject.transform.GetChild(0).GetComponent<Rigidbody>().velocity = Vector3.zero;
        slicedObject.transform.GetChild(1).GetComponent<Rigidbody>().velocity = Vector3.zero;

        slicedObject.transform.position = footmanSlicedPrefab.transform.position;
        slicedObject.transform.GetChild(0).transform.position = footmanSlicedPrefab.transform.GetChild(0).transform.position;
        slicedObject.transform.GetChild(1).transform.position = footmanSlicedPrefab.transform.GetChild(1).transform.position;

        slicedObject.transform.rotation = footmanSlicedPrefab.transform.rotation;
        slicedObject.transform.GetChild(0).transform.rotation = footmanSlicedPrefab.transform.GetChild(0).transform.rotation;
        slicedObject.transform.GetChild(1).transform.rotation = footmanSlicedPrefab.transform.GetChild(1).transform.rotation;
    }

    /// <summary>
    /// Scans the named pool for the first inactive object, activates it and returns it, resetting
    /// sliced bodies first. It returns null when every object in that pool is active or when the
    /// name isn't one of these exact lowercase strings.
    /// </summary>
    public GameObject GetPooledObject(string objectName)
    {
        switch (objectName)
        {
            case "footman":
                for (int i = 0; i < pooledFootman.Count; i++)
                {
                    if (!pooledFootman[i].activeInHierarchy)
                    {
                        pooledFootman[i].SetActive(true);
                        return pooledFootman[i];
                    }
                }
                break;
            case "slicedfootman":
                for (int i = 0; i < pooledFootmanSliced.Count; i++)
                {
                    if (!pooledFootmanSliced[i].activeInHierarchy)
                    {
                        ResetSlicedObject(pooledFootmanSliced[i]);

                        pooledFootmanSliced[i].SetActive(true);
                        return pooledFootmanSliced[i];
                    }
                }
                break;
            case "spinurai":
                for (int i = 0; i < pooledSpinurai.Count; i++)
                {
                    if (!pooledSpinurai[i].activeInHierarchy)
                    {
                        pooledSpinurai[i].SetActive(true);
                        return pooledSpinurai[i];
                    }
                }
                break;
            case "slicedspinurai":
                for (int i = 0; i < pooledSpinuraiSliced.Count; i++)
                {
                    if (!pooledSpinuraiSliced[i].activeInHierarchy)
                    {
                        ResetSlicedObject(pooledSpinuraiSliced[i]);

                        pooledSpinuraiSliced[i].SetActive(true);
                        return pooledSpinuraiSliced[i];
                    }
                }
                break;
            case "damagetext":
                for (int i = 0; i < pooledDamageTexts.Count; i++)
                {
                    if (!pooledDamageTexts[i].activeInHierarchy)
                    {
                        pooledDamageTexts[i].SetActive(true);
                        return pooledDamageTexts[i];
                    }
                }
                break;
            case "tutorialenemy":
                for (int i = 0; i < pooledTutorialEnemies.Count; i++)
                {
                    if (!pooledTutorialEnemies[i].activeInHierarchy)
                    {
                        pooledTutorialEnemies[i].SetActive(true);
                        return pooledTutorialEnemies[i];
                    }
                }
                break;
            default:
                return null;
        }
        return null;
        
    }

    void Update ()
	{
        // While the tutorial is active, the whole wave loop is frozen, countdown included.
        if (!tutorialController.GetComponent<TutorialController>().tutorialActive)
        {
            if (state == SpawnState.WAITING)
            {
                // EnemyIsAlive can say false only on its once-a-second search, so a cleared wave
                // is noticed up to about a second late.
                if (!EnemyIsAlive())
                {
                    // The score's wave counter rises on every completed wave, including when
                    // nextWave wraps to 0.
                    GameController.instance.scoreVars.currentWave++;
                    WaveCompleted();
                }
                else
                {
                    // Returning here keeps the countdown still while enemies remain.
                    return;
                }
            }

            // After WaveCompleted in the same frame, the countdown restarts from timeBetweenWaves.
            if (waveCountdown <= 0f)
            {
                // During SPAWNING the countdown stays at or below zero, and this check keeps a
                // second coroutine from starting.
                if (state != SpawnState.SPAWNING)
                {
                    if (!tutorialController.GetComponent<TutorialController>().tutorialActive)
                    {
                        StartCoroutine(SpawnWave(waves[nextWave]));
                    }
                }
            }
            else
            {
                waveCountdown -= Time.deltaTime;
            }
        }  
	}

    /// <summary>
    /// Flocking runs at the physics step rate.
    /// </summary>
    void FixedUpdate()
    {
        SetDesiredPosition();
    }

    void WaveCompleted()
    {
        //Reset everything to the starting point
        state = SpawnState.COUNTING;
        waveCountdown = timeBetweenWaves;

        // Wraps after the last wave: with 10 waves, completing index 9 sets nextWave to 0, and
        // NewWave is not called for the wrap.
        if (nextWave + 1 > waves.Length - 1)
        {
            nextWave = 0;
        }
        else
        {
            nextWave++;
            GameController.instance.NewWave();
        }

        // When nextWave reaches 5, 10 and so on, the score multiplier is added, showScore is
        // called and stageEnemies is cleared; a wrap to 0 skips this.
        if (nextWave % 5 == 0 && nextWave != 0)
        {
            GameController.instance.AddMultiplierToScore();
            GameStateController.instance.showScore();
            GameController.instance.stageEnemies = 0;           
        }
    }

	/// <summary>
	/// Counts searchCountdown down by the frame time and searches for an Enemy-tagged object only
	/// when it runs out, then restarts it at 1 second. Between searches it answers true, so it can
	/// return false only on a search frame.
	/// </summary>
	bool EnemyIsAlive ()
	{
		//This calls a method every second to reduce cpu cost.
		searchCountdown -= Time.deltaTime;
		if (searchCountdown <= 0f)
		{
			searchCountdown = 1f;
			if(GameObject.FindGameObjectWithTag("Enemy") == null)
			{
				return false;
			}
		}
		return true;
    }

	/// <summary>
	/// State is SPAWNING for the whole coroutine and becomes WAITING at its end, which lets Update
	/// start polling for survivors.
	/// </summary>
	IEnumerator SpawnWave (Wave _wave)
	{
		state = SpawnState.SPAWNING;

        if (_wave.hasBossfight)
        {
            bossHealthBar.SetActive(true);

            // The boss is a fresh instance, not taken from a pool and not added to
            // flockingEnemies.
            Instantiate(_wave.bossPrefab);
        }
        else
        {
            bossHealthBar.SetActive(false);
        }

        for (int i = 0; i < _wave.numberOfFootman; i++)
        {
            // Each enemy follows a random pause of 0.1 to 0.5 seconds, and all footmen come before
            // any spinurai.
            yield return new WaitForSeconds(Random.Range(0.1f,0.5f));
            SpawnEnemy("footman");

            //Add to total of enemies for current stage.
            GameController.instance.stageEnemies++;
        }

        for (int i = 0; i < _wave.numberOfSpinurai; i++)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
            SpawnEnemy("spinurai");

            //Add to total of enemies for current stage.
            GameController.instance.stageEnemies++;
        }


        state = SpawnState.WAITING;

	    yield break;
	}

    /// <summary>
    /// Draws a random spawn point, takes a free object from the named pool, adds it to
    /// flockingEnemies and places it there with no rotation. If the pool has no free object nothing
    /// spawns, though SpawnWave still counts it in stageEnemies.
    /// </summary>
    public void SpawnEnemy(string enemyName)
    {
        // Random.Range with ints excludes the upper bound, so every index from 0 to Length − 1 can
        // come up.
        Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        switch (enemyName)
        {
            case "footman":
                GameObject newEnemy = GetPooledObject("footman");
                if (newEnemy == null)
                    return;
                flockingEnemies.Add(newEnemy);
                newEnemy.transform.position = spawnPoint.position;

                newEnemy.transform.rotation = Quaternion.identity;
                break;
            case "spinurai":
                GameObject newSpinurai = GetPooledObject("spinurai");
                if (newSpinurai == null)
                    return;
                flockingEnemies.Add(newSpinurai);
                newSpinurai.transform.position = spawnPoint.position;

                newSpinurai.transform.rotation = Quaternion.identity;
                break;
            case "tutorialenemy":
                GameObject newTutorialEnemy = GetPooledObject("tutorialenemy");
                if (newTutorialEnemy == null)
                    return;
                flockingEnemies.Add(newTutorialEnemy);

                newTutorialEnemy.transform.position = spawnPoint.position;
                newTutorialEnemy.transform.rotation = Quaternion.identity;
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// The enemy type is known by which pool holds the object, and an object from no pool is left
    /// untouched. Tutorial enemies leave a footman body. The body starts where the enemy died and
    /// takes on the player's velocity; with every body of its pool in use, the enemy leaves none.
    /// </summary>
    public void RemoveEnemy(GameObject _enemy, float rotation)
    {
        //Remove enemy from pooled enemies

        if (pooledFootman.Contains(_enemy))
        {
            // Deactivating hands the enemy back to its pool, since GetPooledObject takes inactive
            // objects.
            _enemy.SetActive(false);

            // Taken out of flocking so SetDesiredPosition no longer steers it.
            flockingEnemies.Remove(_enemy);

            //Get sliced footman Object
            GameObject slicedFootmanObject = GetPooledObject("slicedfootman");
            if (slicedFootmanObject == null)
                return;

            //Reset sliced footman to death location
            slicedFootmanObject.transform.position = _enemy.transform.position;
            slicedFootmanObject.transform.rotation = _enemy.transform.rotation;
            // Only the first Rigidbody that GetComponentInChildren finds takes the player's
            // velocity.
            slicedFootmanObject.GetComponentInChildren<Rigidbody>().velocity = player.GetComponent<Rigidbody>().velocity;

            //Disable body after time.
            StartCoroutine(DisableObject(slicedFootmanObject, enemySliceDestroyTime));
        }
        else if (pooledSpinurai.Contains(_enemy))
        {
            _enemy.SetActive(false);

            flockingEnemies.Remove(_enemy);

            GameObject slicedSpinuraiObject = GetPooledObject("slicedspinurai");
            if (slicedSpinuraiObject == null)
                return;

            slicedSpinuraiObject.transform.position = _enemy.transform.position;
            slicedSpinuraiObject.transform.rotation = _enemy.transform.rotation;
            slicedSpinuraiObject.GetComponentInChildren<Rigidbody>().velocity = player.GetComponent<Rigidbody>().velocity;

            StartCoroutine(DisableObject(slicedSpinuraiObject, enemySliceDestroyTime));
        }
        else if (pooledTutorialEnemies.Contains(_enemy))
        {
            _enemy.SetActive(false);

            flockingEnemies.Remove(_enemy);

            GameObject slicedFootmanObject = GetPooledObject("slicedfootman");
            if (slicedFootmanObject == null)
                return;

            slicedFootmanObject.transform.position = _enemy.transform.position;
            slicedFootmanObject.transform.rotation = _enemy.transform.rotation;
            slicedFootmanObject.GetComponentInChildren<Rigidbody>().velocity = player.GetComponent<Rigidbody>().velocity;

            StartCoroutine(DisableObject(slicedFootmanObject, enemySliceDestroyTime));
        }
    }

    /// <summary>
    /// Waits the given seconds of scaled time, then deactivates the passed object. The parameter
    /// named gameObject hides this component's own gameObject, so the controller itself stays
    /// active.
    /// </summary>
    public IEnumerator DisableObject(GameObject gameObject, float durationActive)
    {
        yield return new WaitForSeconds(durationActive);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// For enemies closing in or spin attacking, this adds a push away from each neighbour within
    /// separationDistance and a pull toward the player. The push grows as the neighbour comes
    /// closer: at 2.5 of 5 it is 0.5 × 0.75 = 0.375, at 1 of 5 it is 0.8 × 0.75 = 0.6.
    /// </summary>
    void SetDesiredPosition()
    {
        //for each of the flocking enemies
        for (int i = 0; i < flockingEnemies.Count; i++)
        {
            //if closing in or spin attacking
            if (flockingEnemies[i].GetComponent<EnemyBehaviourScript>().currentState == EnemyBehaviourScript.EnemyState.ClosingIn
                || flockingEnemies[i].GetComponent<EnemyBehaviourScript>().currentState == EnemyBehaviourScript.EnemyState.SpinAttack)
            {
                //calculate a direction vector
                Vector3 directionVector = new Vector3();
                // Every spawned enemy is compared against every other, so the cost grows with the
                // square of the count.
                for (int j = 0; j < flockingEnemies.Count; j++)
                {
                    if (i != j)
                    {
                        float distance = Vector3.Distance(flockingEnemies[i].transform.position, flockingEnemies[j].transform.position);
                        // A neighbour at or beyond separationDistance adds nothing.
                        if (distance < separationDistance)
                        {
                            // Points from the neighbour to this enemy. Two enemies on the same
                            // spot give a zero vector, since Unity normalizes a zero vector to
                            // zero, so they don't push each other.
                            directionVector += ((flockingEnemies[i].transform.position - flockingEnemies[j].transform.position).normalized)
                                * ((1 - distance / separationDistance) * separationWeight);
                        }
                    }
                }
                // The pull toward the player has weight 1, more than any single push, which tops
                // out at 0.75.
                directionVector += (player.transform.position - flockingEnemies[i].transform.position).normalized;
                // Clamped to length 1: a pull of 1 and a push of 0.375 along the same line sum to
                // 1.375 and become 1.
                flockingEnemies[i].GetComponent<EnemyBehaviourScript>().desiredDirection = Vector3.ClampMagnitude(directionVector, 1f);
            }
        }
    }
}
