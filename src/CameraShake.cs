using UnityEngine;

/// <summary>
/// Shakes the main camera around the place CameraBehaviour puts it. Each frame's offset is taken
/// back off before the next, so nothing is left behind when the shake ends.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake instance;

    private float shakeTime;
    private float shakeAmount;
    private Vector3 offset;

    private void Awake()
    {
        instance = this;
    }

    //Shakes the camera for duration seconds by up to amount
    public static void Shake(float duration, float amount)
    {
        instance.shakeTime = duration;
        instance.shakeAmount = amount;
    }

    // Runs before every LateUpdate, so CameraBehaviour always starts from the unshaken position.
    void Update()
    {
        transform.position -= offset;
        offset = Vector3.zero;
    }

    // Unscaled time, so a shake still settles while the game is paused.
    void LateUpdate()
    {
        if (shakeTime > 0)
        {
            shakeTime -= Time.unscaledDeltaTime;
            offset = Random.insideUnitSphere * shakeAmount;
            transform.position += offset;
        }
    }
}
