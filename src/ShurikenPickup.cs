/*
 * When a Player-tagged collider enters this trigger, it spawns numbered shuriken copies at the
 * player found in Start, then destroys the pickup.
 */
using UnityEngine;

public class ShurikenPickup : PickupBase {

	public int shurikenAmount;
	public int amountMultiplier;
	public GameObject shuriken;
    GameObject player;

	// Use this for initialization
	protected override void Start () {
        base.Start();

        // Start overwrites whatever the Inspector set for these two fields.
        shurikenAmount = 16;
        amountMultiplier = 1;
        player = GameObject.Find("Player");
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

	void OnTriggerEnter(Collider col)
	{
        if(col.tag == "Player")
        {
			// j runs from 0 to i inclusive, so 16 × 1 gives 17 shurikens with ids 0 to 16.
			for (int i = shurikenAmount * amountMultiplier, j = 0; j <= i; j++)
			{
				GameObject newShuriken = Instantiate(shuriken, player.transform.position, Quaternion.identity);
                newShuriken.GetComponent<Shuriken>().id = j;
			}

			Destroy(this.gameObject);
        }
	}
}
