/*
 * Floats a text label up the screen from a world point and fades it out. Initialization sets a
 * random upward speed and the full lifetime. Each Update adds gravity to that speed and places the
 * text at rootPosition's screen point plus the speed, used as an offset. Decay then fades the
 * text, and resets and deactivates it when its time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageNumber : MonoBehaviour {

    [HideInInspector] public float startVelocityX;
    [HideInInspector] public float startVelocityY;
    [HideInInspector] public float gravity;
    [HideInInspector] public float textSize;

    public float startLifetime;
    public Vector3 rootPosition;

    private float lifeTime;
    private Text text;
    private Color textColor;
    private Vector2 velocity;

    private Vector2 originalPosition;

	// Use this for initialization
	void Start () {

        Initialization();

        originalPosition = text.rectTransform.position;
	}
	
	// Update is called once per frame
	void Update () {

        // The speed is the offset itself: starting at 8 with gravity 0.8, the text sits 16 pixels
        // above its root after ten frames.
        velocity = new Vector2(velocity.x, velocity.y+gravity);
        text.rectTransform.position = (Vector2)Camera.main.WorldToScreenPoint(rootPosition) + velocity;

        Decay();
	}

    private void Initialization()
    {
        startVelocityX = 0;
        startVelocityY = Random.Range(7.0f, 9.0f);
        gravity = 0.8f;

        velocity = new Vector2(startVelocityX, startVelocityY);

        textColor = Color.red;
        text = gameObject.GetComponent<Text>();

        lifeTime = startLifetime;
    }

    private void Decay()
    {
        lifeTime -= Time.deltaTime;

        if (lifeTime <= 0)
        {
            // Reset runs before the colour is set below, so lifeTime is back at startLifetime and
            // the text is left fully opaque for its next use.
            Reset();
            gameObject.SetActive(false);
        }

        Color color = text.color;
        color.a = lifeTime / startLifetime;
        color.r = lifeTime / startLifetime;
        text.color = color;
    }

    private void Reset()
    {
        Initialization();

        text.rectTransform.position = originalPosition;
    }

}
