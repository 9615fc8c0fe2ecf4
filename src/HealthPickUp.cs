/*
 * Raises the player's life by addedLife when the object named Player enters its trigger, capped at
 * maxLife, then plays the pickup sound and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthPickUp : PickupBase {
    public int addedLife;

    protected override void Start() {
        base.Start();
    }
    //Adds life when picked up by the player
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            int max = GameController.instance.maxLife;
            int life = GameController.instance.PlayerLife + addedLife;

            // In the tutorial, taking the health pickup moves on to the multiplier phase.
            if (TutorialController.Instance.tutorialActive)
            {
                TutorialController.Instance.phaseMultiplier();
            }

            // Example: maxLife 100, life 80 and addedLife 30 give 110, so the else branch sets
            // life to exactly 100. A sum equal to max also ends up there with the same result.
            if (max > life)
            {
                GameController.instance.PlayerLife += addedLife;
                SoundController.instance.PlaySound(SoundController.instance.pickUp);
                Destroy(gameObject);
            }
            else
            {
                GameController.instance.PlayerLife = GameController.instance.maxLife;
                SoundController.instance.PlaySound(SoundController.instance.pickUp);
                Destroy(gameObject);
            }

        }
    }
}
