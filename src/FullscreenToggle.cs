using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Specialized script for toggling between fullscreen and windowed modes
/// </summary>
public class FullscreenToggle : MonoBehaviour
{
    [Header("UI References")]
    [Tooltip("Button that enables fullscreen mode")]
    [SerializeField] private Button fullscreenButton;
    
    [Tooltip("Button that enables windowed mode")]
    [SerializeField] private Button windowedButton;
    
    [Header("Settings")]
    [Tooltip("Should fullscreen state be saved between sessions?")]
    [SerializeField] private bool savePreference = true;
    
    // Save key
    private const string FULLSCREEN_KEY = "Fullscreen";
    
    private void Awake()
    {
        // Set up button listeners
        if (fullscreenButton != null)
        {
            fullscreenButton.onClick.AddListener(EnableFullscreen);
        }
        else
        {
            Debug.LogWarning("Fullscreen button reference is missing!");
        }
        
        if (windowedButton != null)
        {
            windowedButton.onClick.AddListener(EnableWindowed);
        }
        else
        {
            Debug.LogWarning("Windowed button reference is missing!");
        }

        // Load and apply saved setting
        if (savePreference)
        {
            // On first run the default is the current screen state, so the mode is kept and then
            // stored.
            bool isFullscreen = SaveManager.GetInt(FULLSCREEN_KEY, Screen.fullScreen ? 1 : 0) == 1;
            // SetFullscreen also writes the key back, so this applies the value and re-saves it.
            SetFullscreen(isFullscreen);
        }
    }
    
    /// <summary>
    /// Enable fullscreen mode
    /// </summary>
    public void EnableFullscreen()
    {
        SetFullscreen(true);
    }
    
    /// <summary>
    /// Enable windowed mode
    /// </summary>
    public void EnableWindowed()
    {
        SetFullscreen(false);
    }
    
    /// <summary>
    /// Set fullscreen mode to specific state
    /// </summary>
    public void SetFullscreen(bool fullscreen)
    {
        // Setting Screen.fullScreen keeps the current resolution and only switches the mode.
        Screen.fullScreen = fullscreen;
        
        if (savePreference)
        {
            SaveManager.SetInt(FULLSCREEN_KEY, fullscreen ? 1 : 0);
        }
        
        // Logs on every call, including the one made at Awake.
        Debug.Log($"Fullscreen mode set to: {fullscreen}");
    }
    
    /// <summary>
    /// Check if currently in fullscreen mode
    /// </summary>
    public bool IsFullscreen()
    {
        return Screen.fullScreen;
    }
}
