/*
 * Keeps game settings in SaveManager under string keys and links them to UI sliders and to public
 * toggle and setter methods meant to be wired to UI events. On start it loads saved slider values,
 * then attaches change listeners, then applies the graphics settings. Every change writes its key
 * and calls SaveManager.Save right away. The graphics setters and some toggles then rerun
 * ApplySettings, which maps the stored shadow level onto Unity's QualitySettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider sensitivityXSlider;
    [SerializeField] private Slider sensitivityYSlider;
    [SerializeField] private Slider smoothingSlider;

    private void Start()
    {
        // Loading comes before the listeners are attached, so moving the sliders to their saved
        // values does not fire the handlers, re-save the same values or call the audio controller.
        LoadSettings();
        SetupListeners();
        ApplySettings();
    }

    private void LoadSettings()
    {
        // Each slider is optional and skipped when unassigned, and a key that was never saved
        // falls back to 1.
        if (musicSlider != null) musicSlider.value = SaveManager.GetFloat("MusicVolume", 1f);
        if (sensitivityXSlider != null) sensitivityXSlider.value = SaveManager.GetFloat("XSensitivity", 1f);
        if (sensitivityYSlider != null) sensitivityYSlider.value = SaveManager.GetFloat("YSensitivity", 1f);
        if (smoothingSlider != null) smoothingSlider.value = SaveManager.GetFloat("MouseSmoothing", 1f);
    }

    private void SetupListeners()
    {
        if (musicSlider != null) musicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
        if (sensitivityXSlider != null) sensitivityXSlider.onValueChanged.AddListener(OnXSensitivityChanged);
        if (sensitivityYSlider != null) sensitivityYSlider.onValueChanged.AddListener(OnYSensitivityChanged);
        if (smoothingSlider != null) smoothingSlider.onValueChanged.AddListener(OnSmoothingChanged);
    }

    private void ApplySettings()
    {
        bool showHUD = SaveManager.GetInt("ShowHUD", 1) == 1;

        // Shadow level 0 turns shadows off with 0 cascades and distance 0, level 1 gives 2
        // cascades at distance 75, and any other value, for example 2, gives 4 cascades at
        // distance 500.
        int quality = SaveManager.GetInt("Shadows", 1);
        QualitySettings.shadowCascades = quality == 1 ? 2 : (quality == 0 ? 0 : 4);
        QualitySettings.shadowDistance = quality == 1 ? 75 : (quality == 0 ? 0 : 500);

        // Mobile
        int mobileShadows = SaveManager.GetInt("MobileShadows", 1);
        // On mobile this runs after the general shadow setting and overwrites it with the mobile
        // level, using the same mapping.
        if (Application.isMobilePlatform)
        {
            QualitySettings.shadowCascades = mobileShadows == 1 ? 2 : (mobileShadows == 0 ? 0 : 4);
            QualitySettings.shadowDistance = mobileShadows == 1 ? 75 : (mobileShadows == 0 ? 0 : 500);
        }

        bool motionBlur = SaveManager.GetInt("MotionBlur", 1) == 1;
        bool ao = SaveManager.GetInt("AmbientOcclusion", 1) == 1;
        bool cameraEffects = SaveManager.GetInt("CameraEffects", 1) == 1;
        int textures = SaveManager.GetInt("Textures", 1);
    }

    /// <summary>
    /// The new volume is stored, sent straight to the global audio controller so the change is
    /// heard while dragging, and then saved.
    /// </summary>
    private void OnMusicVolumeChanged(float value)
    {
        SaveManager.SetFloat("MusicVolume", value);
        GlobalAudioController.Instance.SetMusicVolume(value);
        SaveManager.Save();
    }

    private void OnXSensitivityChanged(float value)
    {
        SaveManager.SetFloat("XSensitivity", value);
        SaveManager.Save();
    }

    private void OnYSensitivityChanged(float value)
    {
        SaveManager.SetFloat("YSensitivity", value);
        SaveManager.Save();
    }

    private void OnSmoothingChanged(float value)
    {
        SaveManager.SetFloat("MouseSmoothing", value);
        SaveManager.Save();
    }

    public void ToggleHUD()
    {
        // Flips between 0 and 1, and any stored value other than 1 counts as off, so a stored 2
        // becomes 1.
        bool current = SaveManager.GetInt("ShowHUD", 1) == 1;
        SaveManager.SetInt("ShowHUD", current ? 0 : 1);
        SaveManager.Save();
        ApplySettings();
    }

    public void ToggleMobileSFX()
    {
        bool current = SaveManager.GetInt("Mobile_MuteSfx", 0) == 1;
        SaveManager.SetInt("Mobile_MuteSfx", current ? 0 : 1);
        SaveManager.Save();
    }

    public void ToggleMobileMusic()
    {
        bool current = SaveManager.GetInt("Mobile_MuteMusic", 0) == 1;
        SaveManager.SetInt("Mobile_MuteMusic", current ? 0 : 1);
        SaveManager.Save();
    }
    
    public void ToggleTooltips()
    {
        bool current = SaveManager.GetInt("ToolTips", 1) == 1;
        SaveManager.SetInt("ToolTips", current ? 0 : 1);
        SaveManager.Save();
    }

    public void SetNormalDifficulty()
    {
        // The two difficulty keys are always written together, so after either setter exactly one
        // of them is 1.
        SaveManager.SetInt("NormalDifficulty", 1);
        SaveManager.SetInt("HardCoreDifficulty", 0);
        SaveManager.Save();
    }

    public void SetHardcoreDifficulty()
    {
        SaveManager.SetInt("NormalDifficulty", 0);
        SaveManager.SetInt("HardCoreDifficulty", 1);
        SaveManager.Save();
    }

    /// <summary>
    /// The level is stored unchecked, and values outside 0 and 1 select the highest shadow preset.
    /// </summary>
    public void SetShadowsQuality(int quality)
    {
        SaveManager.SetInt("Shadows", quality);
        SaveManager.Save();
        ApplySettings();
    }

    public void SetMobileShadowsQuality(int quality)
    {
         SaveManager.SetInt("MobileShadows", quality);
         SaveManager.Save();
         ApplySettings();
    }
    
    public void ToggleInvertY()
    {
        bool current = SaveManager.GetInt("Inverted", 0) == 1;
        SaveManager.SetInt("Inverted", current ? 0 : 1);
        SaveManager.Save();
    }

    public void ToggleMotionBlur()
    {
        bool current = SaveManager.GetInt("MotionBlur", 1) == 1;
        SaveManager.SetInt("MotionBlur", current ? 0 : 1);
        SaveManager.Save();
        ApplySettings();
    }

    public void ToggleAmbientOcclusion()
    {
        bool current = SaveManager.GetInt("AmbientOcclusion", 1) == 1;
        SaveManager.SetInt("AmbientOcclusion", current ? 0 : 1);
        SaveManager.Save();
        ApplySettings();
    }

    public void ToggleCameraEffects()
    {
        bool current = SaveManager.GetInt("CameraEffects", 1) == 1;
        SaveManager.SetInt("CameraEffects", current ? 0 : 1);
        SaveManager.Save();
        ApplySettings();
    }

    /// <summary>
    /// Like the shadow setters, this stores the level, saves, and reruns ApplySettings.
    /// </summary>
    public void SetTextureQuality(int quality)
    {
        SaveManager.SetInt("Textures", quality);
        SaveManager.Save();
        ApplySettings();
    }
}
