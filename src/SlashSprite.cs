using UnityEngine;
using UnityEngine.UI;

public class SlashSprite : MonoBehaviour
{
    [HideInInspector]
    public Vector3 rootPosition;

    private Image image;
    // Start is called before the first frame update
    void Start()
    {
        image = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Re-projected every frame so the image follows rootPosition as the camera moves. The
        // Vector2 cast sets z to 0.
        image.rectTransform.position = (Vector2)Camera.main.WorldToScreenPoint(rootPosition);
    }
}
