/*
 * Makes the player invincible for timeInvincible seconds on touch, through GameController's shared
 * flag and timer.
 */
using UnityEngine;

public class InvincibiltyPickUp : PickupBase {
    public float timeInvincible;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }
    //adds invincibility when picked up by the player for x amount of seconds
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            GameController.instance.invincible = true;
            GameController.instance.invincibleTime = timeInvincible;
            // The duration is overwritten rather than added to, and timePassed starts again from
            // 0.
            GameController.instance.timePassed = 0;
            SoundController.instance.PlaySound(SoundController.instance.pickUp);
            Destroy(gameObject);
        }
    }
 }
