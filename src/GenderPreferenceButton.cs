using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Controls a gender preference button with proper animations and state management
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
[DefaultExecutionOrder(-2)]
public class GenderPreferenceButton : MonoBehaviour
{
    [Header("Button Settings")]
    public bool isMale;
    
    [Header("Visual Settings")]
    [Range(0f, 1f)]
    public float inactiveButtonDarkness = 0.7f;
    
    [Header("Animation Settings")]
    public float pulseScale = 1.2f;
    public float pulseDuration = 0.3f;
    public float cooldownDuration = 0.5f;
    public AnimationCurve pulseAnimationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    
    // Internal state
    private bool isAnimating = false;
    private Vector3 originalScale;
    private Button button;
    private Image buttonImage;
    private Color originalColor;
    
    private const string GENDER_PREFERENCE_KEY = "GenderPreference";
    
    // Global state tracker - one click happens once regardless of button count
    private static bool isProcessingClick = false;
    
    private void Awake()
    {
        button = GetComponent<Button>();
        buttonImage = GetComponent<Image>();
        
        if (buttonImage != null)
        {
            originalColor = buttonImage.color;
        }
        
        // Add click listener
        if (button != null)
        {
            // The listener added here is removed in OnDestroy.
            button.onClick.AddListener(OnButtonClick);
        }
        
        // Initialize save data if needed
        if (!SaveManager.HasKey(GENDER_PREFERENCE_KEY))
        {
            // Seeding "female" makes the stored default match the fallback used by every GetString
            // call.
            SaveManager.SetString(GENDER_PREFERENCE_KEY, "female");
            SaveManager.Save();  // Explicitly save after setting default
        }
    }
    
    private void Start()
    {
        // The scale is captured in Start, so the pulse always returns to the scale the button had
        // before any click.
        originalScale = transform.localScale;
        UpdateButtonVisuals();
        
        // Initial update of all background images
        UpdateAllBackgroundImages();
    }
    
    private void OnEnable()
    {
        UpdateButtonVisuals();
    }
    
    /// <summary>
    /// A disable stops the pulse coroutine, so the scale and the click block it holds are released
    /// here.
    /// </summary>
    private void OnDisable()
    {
        if (isAnimating)
        {
            transform.localScale = originalScale;
            isAnimating = false;
        }
        isProcessingClick = false;
    }
    
    private void OnDestroy()
    {
        if (button != null)
        {
            button.onClick.RemoveListener(OnButtonClick);
        }
    }
    
    /// <summary>
    /// Handle button click with animation and state management
    /// </summary>
    public void OnButtonClick()
    {
        // Ignore if already animating or processing a click
        if (isAnimating || isProcessingClick)
        {
            // isProcessingClick is static, so one click blocks every gender button until this
            // button's pulse and cooldown finish or a button is disabled.
            return;
        }
        
        // Set global flag to prevent multiple buttons from processing
        isProcessingClick = true;
        
        // Save gender preference using SaveManager
        SaveManager.SetString(GENDER_PREFERENCE_KEY, isMale ? "male" : "female");
        // SetString already saves, so this is a second flush.
        SaveManager.Save();  // Explicitly save
        
        // Update all background images immediately
        UpdateAllBackgroundImages();
        
        // Force update all buttons immediately (don't wait for the animation)
        UpdateAllGenderButtons();
        
        // Start a coroutine for animation - BUT IMPORTANT: this won't prevent the button states from updating
        StartCoroutine(PulseAnimation());
    }
    
    /// <summary>
    /// Update button visuals based on current gender preference
    /// </summary>
    private void UpdateButtonVisuals()
    {
        // Selection compares against the exact strings "male" and "female"; any other stored value
        // leaves both buttons unselected.
        if (buttonImage == null || button == null) return;
        
        // Check gender preference
        string gender = SaveManager.GetString(GENDER_PREFERENCE_KEY, "female");
        
        // Determine if this button is currently selected
        bool isSelected = (isMale && gender == "male") || (!isMale && gender == "female");
        
        // Update interactability
        button.interactable = !isSelected;
        
        // Update visual state
        if (isSelected)
        {
            // Selected (inactive) button - darker color
            buttonImage.color = new Color(
                originalColor.r * inactiveButtonDarkness,
                originalColor.g * inactiveButtonDarkness,
                originalColor.b * inactiveButtonDarkness,
                originalColor.a);
        }
        else
        {
            // Unselected button - original color
            buttonImage.color = originalColor;
        }
    }
    
    /// <summary>
    /// Update all background images in the scene
    /// </summary>
    private void UpdateAllBackgroundImages()
    {
        // Find all BackgroundImageManager components
        BackgroundImageManager[] backgroundManagers = FindObjectsByType<BackgroundImageManager>(FindObjectsSortMode.None);
        
        // Every manager in loaded scenes is refreshed, not only one under this button.
        foreach (BackgroundImageManager manager in backgroundManagers)
        {
            if (manager != null)
            {
                manager.UpdateBackgroundImage();
            }
        }
    }
    
    /// <summary>
    /// Update all gender buttons in the scene
    /// </summary>
    private void UpdateAllGenderButtons()
    {
        // Each button recomputes its own state, so the newly selected one becomes non-interactable
        // and darkened.
        GenderPreferenceButton[] genderButtons = FindObjectsByType<GenderPreferenceButton>(FindObjectsSortMode.None);
        
        foreach (GenderPreferenceButton genderButton in genderButtons)
        {
            if (genderButton != null)
            {
                genderButton.UpdateButtonVisuals();
            }
        }
    }
    
    /// <summary>
    /// Improved pulse animation that doesn't block button state updates
    /// </summary>
    private IEnumerator PulseAnimation()
    {
        // Example: a pulseDuration of 0.3 gives 0.15 s up and 0.15 s down, then a 0.5 s cooldown,
        // so clicks stay blocked for about 0.8 s.
        isAnimating = true;
        
        // Scale up
        float elapsedTime = 0;
        while (elapsedTime < pulseDuration * 0.5f)
        {
            elapsedTime += Time.deltaTime;
            // On the last frame t can exceed 1, because elapsedTime overshoots by up to one
            // deltaTime.
            float t = elapsedTime / (pulseDuration * 0.5f);
            float curveT = pulseAnimationCurve.Evaluate(t);
            
            float scale = Mathf.Lerp(1f, pulseScale, curveT);
            transform.localScale = originalScale * scale;
            
            yield return null;
        }
        
        // Scale down
        elapsedTime = 0;
        while (elapsedTime < pulseDuration * 0.5f)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / (pulseDuration * 0.5f);
            float curveT = pulseAnimationCurve.Evaluate(t);
            
            float scale = Mathf.Lerp(pulseScale, 1f, curveT);
            transform.localScale = originalScale * scale;
            
            yield return null;
        }
        
        // Reset scale
        transform.localScale = originalScale;
        isAnimating = false;
        
        // No need to update visuals again - they were updated immediately after click
        
        // Add a cooldown before allowing more clicks
        yield return new WaitForSeconds(cooldownDuration);
        // Only after the cooldown does any gender button accept clicks again.
        isProcessingClick = false;
    }
}
