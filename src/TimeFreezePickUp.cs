using UnityEngine;

public class TimeFreezePickUp : PickupBase {
    public float freezeDuration;

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }
    //Freezes all the enemies when picked up by the player for x seconds
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            SoundController.instance.PlaySound(SoundController.instance.pickUp);
            // GameController does the freeze for freezeDuration seconds; the pickup destroys
            // itself right after.
            GameController.instance.ActivateTimeFreeze(freezeDuration);
            Destroy(gameObject);
        }
    }


 }
