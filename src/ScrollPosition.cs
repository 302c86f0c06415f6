using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a ScrollRect's vertical position from a Slider.
/// </summary>
public class ScrollPosition : MonoBehaviour
{
    public Slider slider;
    public ScrollRect scrollRect;

    public void Start()
    {
        slider.onValueChanged.AddListener((float a) =>
        {
            ChangeScrollPos();
        });
    }

    public void ChangeScrollPos()
    {
        // Inverted because verticalNormalizedPosition 1 is the top: slider 0 shows the top, slider
        // 1 the bottom.
        scrollRect.verticalNormalizedPosition = 1.0f - slider.value;
    }
}
