/*
 * Fades an object from opaque to clear over one second when it starts. A coroutine runs once a
 * frame and writes the current colour to the material's fading property, with alpha falling from 1
 * to 0.
 */
using System.Collections;
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    private Color colorStart;
    private Color colorEnd;
    private float duration = 1.0f;
    // Use this for initialization
    void Start()
    {
        colorStart = gameObject.GetComponent<MeshRenderer>().material.color;
        colorEnd = new Color(colorStart.r, colorStart.g, colorStart.b, 0);
        StartCoroutine(FadingOut());

    }

    private IEnumerator FadingOut()
    {
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            // At 0.25 seconds into the fade, the alpha is 0.75.
            float t = Mathf.Lerp(1, 0, time / duration);
            Color currentColor = gameObject.GetComponent<MeshRenderer>().material.color;
            Debug.Log(currentColor.a);
            currentColor.a = t;
            gameObject.GetComponent<MeshRenderer>().material.SetColor("fading", currentColor);
            // One step a frame, so the fade takes duration seconds.
            yield return null;
        }
    }
}
