using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Round timer: sliderImage is filled by currentValue out of maxValue, and valueText shows what
/// GameController writes into it.
/// </summary>
public class RadialSlider : MonoBehaviour
{
    public float currentValue;
    public float maxValue;
    public Text valueText;
    public Image sliderImage;

    // Update is called once per frame
    void Update()
    {
        sliderImage.fillAmount = maxValue > 0 ? Mathf.Clamp01(currentValue / maxValue) : 0;
    }
}
