/*
 * Loads the saved Brightness into a slider. On each change it saves the raw slider value and
 * passes it to the BrightnessManager singleton when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    [SerializeField] private Slider brightnessSlider;
    [SerializeField] private float defaultBrightness = 1.0f;

    void Start()
    {
        if (brightnessSlider != null)
        {
            float savedBrightness = SaveManager.GetFloat("Brightness", defaultBrightness);
            // The slider value is used as the brightness itself, with no mapping onto a min and
            // max range.
            brightnessSlider.value = savedBrightness;
            brightnessSlider.onValueChanged.AddListener(OnBrightnessChanged);
        }
    }

    void OnDisable()
    {
        if (brightnessSlider != null)
        {
            brightnessSlider.onValueChanged.RemoveListener(OnBrightnessChanged);
        }
    }

    private void OnBrightnessChanged(float value)
    {
        SaveManager.SetFloat("Brightness", value);
        SaveManager.Save();
        ApplyBrightness(value);
    }

    private void ApplyBrightness(float brightness)
    {
        if (BrightnessManager.Instance != null)
        {
            BrightnessManager.Instance.ApplyBrightnessValue(brightness);
        }
    }
}
