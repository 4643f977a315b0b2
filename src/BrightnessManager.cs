using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages game brightness settings and persistence through SaveManager
/// </summary>
public class BrightnessManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float minBrightness = 0.5f;
    [SerializeField] private float maxBrightness = 1.5f;
    
    [Header("UI References")]
    [SerializeField] private Slider brightnessSlider;
    
    [Header("Brightness Overlay")]
    [SerializeField] private Image brightnessOverlay;
    
    // Brightness save key
    private const string BRIGHTNESS_KEY = "Brightness";
    
    // Singleton instance
    private static BrightnessManager instance;
    public static BrightnessManager Instance => instance;
    
    void Awake()
    {
        // Singleton pattern
        if (instance != null && instance != this)
        {
            // The whole GameObject is destroyed, so a duplicate's slider listener and overlay are
            // never set up.
            Destroy(gameObject);
            return;
        }
        
        instance = this;
        DontDestroyOnLoad(gameObject);
        
        // Create a brightness overlay if it doesn't exist
        if (brightnessOverlay == null)
        {
            CreateBrightnessOverlay();
        }
        
        // Load and apply saved brightness
        float savedBrightness = SaveManager.GetFloat(BRIGHTNESS_KEY, 1.0f);
        // The saved value is applied unclamped, so a stored value outside min..max still sets the
        // overlay.
        ApplyBrightnessValue(savedBrightness);
        
        // Set initial slider value if assigned
        if (brightnessSlider != null)
        {
            // Convert brightness value to slider value (0-1 range)
            float sliderValue = Mathf.InverseLerp(minBrightness, maxBrightness, savedBrightness);
            brightnessSlider.value = sliderValue;
            
            // Add slider listener - only the brightness slider is directly connected
            brightnessSlider.onValueChanged.AddListener(OnBrightnessSliderChanged);
        }
    }
    
    /// <summary>
    /// Create a brightness overlay if one wasn't assigned
    /// </summary>
    private void CreateBrightnessOverlay()
    {
        // Create a canvas
        GameObject canvasObj = new GameObject("BrightnessCanvas");
        // Parenting the canvas to this persistent object keeps the overlay alive across scenes.
        canvasObj.transform.SetParent(transform);
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // A sorting order of 999 keeps it above ordinary screen-space canvases.
        canvas.sortingOrder = 999; // Make sure it's on top
        
        CanvasScaler scaler = canvasObj.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(1920, 1080);
        
        // Create overlay
        GameObject overlayObj = new GameObject("BrightnessOverlay");
        overlayObj.transform.SetParent(canvasObj.transform, false);
        brightnessOverlay = overlayObj.AddComponent<Image>();
        brightnessOverlay.color = new Color(0, 0, 0, 0);
        // With raycastTarget off, the full-screen overlay never swallows clicks meant for the UI
        // below.
        brightnessOverlay.raycastTarget = false;
        
        // Set to fill the entire screen
        RectTransform rt = brightnessOverlay.rectTransform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;
    }
    
    /// <summary>
    /// Handle brightness slider changes (public method)
    /// </summary>
    public void OnBrightnessSliderChanged(float sliderValue)
    {
        // Convert slider value (0-1) to actual brightness value
        float brightness = Mathf.Lerp(minBrightness, maxBrightness, sliderValue);
        ApplyBrightnessValue(brightness);
        
        // Save the brightness value
        SaveManager.SetFloat(BRIGHTNESS_KEY, brightness);
    }
    
    /// <summary>
    /// Apply the brightness value by adjusting the overlay
    /// </summary>
    public void ApplyBrightnessValue(float brightness)
    {
        if (brightnessOverlay == null)
        {
            Debug.LogWarning("Brightness overlay is missing!");
            return;
        }
        
        // Example: 0.5 gives black at alpha 0.25, 1.5 gives white at alpha 0.25, and 1.0 gives no
        // tint.
        if (brightness < 1.0f)
        {
            // For reducing brightness
            float darkness = (1.0f - brightness) * 0.5f;
            brightnessOverlay.color = new Color(0, 0, 0, darkness);
        }
        else if (brightness > 1.0f)
        {
            // For increasing brightness
            float lightness = (brightness - 1.0f) * 0.5f;
            brightnessOverlay.color = new Color(1, 1, 1, lightness);
        }
        else
        {
            // For normal brightness, make it fully transparent
            brightnessOverlay.color = new Color(0, 0, 0, 0);
        }
    }
    
    /// <summary>
    /// Set brightness programmatically (public method)
    /// </summary>
    public void SetBrightness(float brightness)
    {
        // Clamp brightness to valid range
        brightness = Mathf.Clamp(brightness, minBrightness, maxBrightness);
        
        // Apply the brightness
        ApplyBrightnessValue(brightness);
        
        // Update UI if assigned
        if (brightnessSlider != null)
        {
            float sliderValue = Mathf.InverseLerp(minBrightness, maxBrightness, brightness);
            brightnessSlider.value = sliderValue;
        }
        
        // Save the setting
        SaveManager.SetFloat(BRIGHTNESS_KEY, brightness);
    }
    
    /// <summary>
    /// Reset brightness to default
    /// </summary>
    public void ResetBrightness()
    {
        // SetBrightness clamps, updates the slider and saves, so the default is also written to
        // disk.
        SetBrightness(1.0f);
    }
    
    public float MinBrightness => minBrightness;

    public float MaxBrightness => maxBrightness;
}
