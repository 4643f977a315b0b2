using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages background images based on player's gender preference
/// </summary>
[DisallowMultipleComponent]
[DefaultExecutionOrder(-1)]
public class BackgroundImageManager : MonoBehaviour 
{
    [SerializeField] private Sprite maleImage;
    [SerializeField] private Sprite femaleImage;
    
    private Image backgroundImage;
    
    // Save keys
    private const string GENDER_PREFERENCE_KEY = "GenderPreference";
    
    private void Awake() 
    {
        // If this object has no Image, every update below returns without doing anything.
        backgroundImage = GetComponent<Image>();
    }
    
    private void Start() 
    {
        UpdateBackgroundImage();
    }
    
    private void OnEnable()
    {
        // OnEnable runs after Awake, so this only skips when no Image exists; re-enabling
        // refreshes the sprite.
        if (backgroundImage != null)
        {
            UpdateBackgroundImage();
        }
    }
    
    /// <summary>
    /// Updates the background image based on the saved gender preference
    /// </summary>
    public void UpdateBackgroundImage()
    {
        if (backgroundImage == null) return;
        
        // Make sure we have both sprite references
        if (maleImage == null || femaleImage == null)
        {
            // Any stored value other than "male", including the "female" default, selects
            // femaleImage.
            Debug.LogWarning("BackgroundImageManager: Missing sprite references!");
            return;
        }
        
        // Get gender preference from SaveManager
        string gender = SaveManager.GetString(GENDER_PREFERENCE_KEY, "female");
        
        // Set the appropriate background based on the preference
        backgroundImage.sprite = gender == "male" ? maleImage : femaleImage;
    }
}
