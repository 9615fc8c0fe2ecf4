/*
 * Alternates a Text between two colors, switching every flashingSpeed frames; it counts frames, so
 * 30 means twice a second at 60 fps, and 0 or less switches every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFlash : MonoBehaviour
{
    public Color color1;
    public Color color2;
    public int flashingSpeed;

    private int flashTimer;
    private int currentColor = 1;
    private Text text;

    void Start()
    {
        text = gameObject.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        flashTimer++;
        if (flashTimer >= flashingSpeed)
        {
            flashTimer = 0;

            if (currentColor == 1)
            {
                text.color = color2;
                currentColor = 2;
            }
            else
            {
                text.color = color1;
                currentColor = 1;
            }
        }
    }
}
