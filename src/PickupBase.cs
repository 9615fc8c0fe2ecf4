using UnityEngine;
using UnityEngine.UI;

public class PickupBase : MonoBehaviour{
    public float lifeTime = 0;

    public GameObject offscreenIndicator;

    private Camera mainCamera;

    private bool m_outOfScreen;

    public float m_edgeBuffer = 0;

    public Color color;

    public bool PointTarget = true;

    /// <summary>
    /// lifeTime of zero destroys the pickup and its marker at once, so a positive value must be set
    /// on each prefab.
    /// </summary>
    protected virtual void Start() {
        mainCamera = Camera.main;
        Destroy(gameObject, lifeTime);
        // Replaces the prefab reference with a marker instantiated under GameUI, and that copy is
        // destroyed after lifeTime along with the pickup.
        offscreenIndicator = Instantiate(offscreenIndicator, GameObject.Find("GameUI").transform);
        // Color components run from 0 to 1, so 255 gives full opacity.
        color = new Color(color.r, color.g, color.b, 255);
        offscreenIndicator.GetComponent<Image>().color = color;
        offscreenIndicator.SetActive(false);
        Destroy(offscreenIndicator, lifeTime);
    }

    protected virtual void Update() {

        Vector3 target = transform.position;

        //Target Location in screen coordinates
        target = mainCamera.WorldToViewportPoint(target);

        //Is the target off screen?
        if (target.x > 1.0f || target.y > 1.0f || target.x < 0.0f || target.y < 0.0f) {
            m_outOfScreen = true;
            //we have the components needed set active
            offscreenIndicator.SetActive(true);
        } else {
            m_outOfScreen = false;
        }

        //If target is behind us, flip all values
        if (target.z < 0.0f) {
            target.x = 1.0f - target.x;
            target.y = 1.0f - target.y;
            target.z = 0.0f;
            target = Vector3Maximize(target);
        }

        //Convert target in viewport position into screen coordinates
        target = mainCamera.ViewportToScreenPoint(target);

        //Clamp it inside the screens surface area
        target.x = Mathf.Clamp(target.x, m_edgeBuffer, Screen.width - m_edgeBuffer);
        target.y = Mathf.Clamp(target.y, m_edgeBuffer, Screen.height - m_edgeBuffer);

        //Place the offscreen indicator in the position of the target
        offscreenIndicator.transform.position = target;

        if (m_outOfScreen) {
            if (PointTarget) {
                Vector3 localTarget = mainCamera.transform.InverseTransformPoint(transform.position);

                // The angle in the camera's plane, with zero pointing up, turns the marker toward
                // the pickup.
                float target_angle = -Mathf.Atan2(localTarget.x, localTarget.y) * Mathf.Rad2Deg;

                offscreenIndicator.transform.eulerAngles = new Vector3(0, 0, target_angle);
            }
        } else {
            //Deactivate offscreen indicator components
            offscreenIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Divides by the largest positive component. With no positive component the vector stays as
    /// it is.
    /// </summary>
    public Vector3 Vector3Maximize(Vector3 vector) {
        float maxNumber = 0.0f;
        maxNumber = (vector.x > maxNumber) ? vector.x : maxNumber;
        maxNumber = (vector.y > maxNumber) ? vector.y : maxNumber;
        maxNumber = (vector.z > maxNumber) ? vector.z : maxNumber;
        if (maxNumber > 0.0f) vector /= maxNumber;
        return vector;
    }
}
