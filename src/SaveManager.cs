using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages saving and loading player data using PlayerPrefs.
/// This is a singleton that persists between scenes.
/// </summary>
public class SaveManager : MonoBehaviour
{
    // Singleton instance
    private static SaveManager instance;

    // Called when the GameObject is first initialized
    private void Awake()
    {
        // Implement singleton pattern that persists between scenes
        if (instance != null && instance != this)
        {
            // If another instance exists, destroy this one
            Destroy(gameObject);
            // Returning here keeps a duplicate from registering scene handlers or marking itself
            // persistent.
            return;
        }

        // Set the instance for this class
        instance = this;
        
        // Make sure this GameObject persists between scene changes
        DontDestroyOnLoad(gameObject);
        
        Debug.Log("[SaveManager] Initialized and marked DontDestroyOnLoad");
    }

    // Called when the GameObject becomes enabled
    private void OnEnable()
    {
        // Register for scene loading events
        SceneManager.sceneLoaded += OnSceneLoaded;
        // Handlers are added on enable and removed on disable, so a disabled instance never saves
        // on scene unload.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
        Debug.Log("[SaveManager] Registered scene event handlers");
    }

    // Called when the GameObject becomes disabled
    private void OnDisable()
    {
        // Unregister from scene loading events
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
        Debug.Log("[SaveManager] Unregistered scene event handlers");
    }

    // Scene event handler - called after a scene is loaded
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("[SaveManager] Scene loaded: " + scene.name);
    }

    // Scene event handler - called when a scene is unloaded
    private void OnSceneUnloaded(Scene scene)
    {
        // Save data before scene is unloaded
        Debug.Log("[SaveManager] Scene unloaded: " + scene.name + ", saving PlayerPrefs");
        // Flushing here means any values still only in memory reach disk before the next scene
        // runs.
        PlayerPrefs.Save(); // Ensure PlayerPrefs are saved to disk
    }

    // Called when the application quits
    private void OnApplicationQuit()
    {
        // Save data when application quits
        Debug.Log("[SaveManager] Application quitting, saving PlayerPrefs");
        PlayerPrefs.Save();
    }

    // Called when the application is paused
    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app is paused, not when it resumes.
        if (pauseStatus)
        {
            // Save data when application is paused
            Debug.Log("[SaveManager] Application paused, saving PlayerPrefs");
            PlayerPrefs.Save();
        }
    }

    // Called when the application loses focus
    private void OnApplicationFocus(bool hasFocus)
    {
        // Saves only when focus is lost, not when it is regained.
        if (!hasFocus)
        {
            // Save data when application loses focus
            Debug.Log("[SaveManager] Application lost focus, saving PlayerPrefs");
            PlayerPrefs.Save();
        }
    }

    // Original utility methods for saving and loading different data types
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        // Every setter writes to disk at once, so callers need no separate Save call.
        PlayerPrefs.Save();
        Debug.Log(string.Format("[SaveManager] Saved Int - Key: {0}, Value: {1}", key, value));
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
        Debug.Log(string.Format("[SaveManager] Saved Float - Key: {0}, Value: {1}", key, value));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
        Debug.Log("[SaveManager] Saved String - Key: " + key + ", Value: " + value);
    }

    /// <summary>
    /// The default is returned only when the key is absent, never when a stored 0 exists.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        int value = PlayerPrefs.GetInt(key, defaultValue);
        Debug.Log(string.Format("[SaveManager] Get Int - Key: {0}, Value: {1}, Default: {2}", key, value, defaultValue));
        return value;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        float value = PlayerPrefs.GetFloat(key, defaultValue);
        Debug.Log(string.Format("[SaveManager] Get Float - Key: {0}, Value: {1}, Default: {2}", key, value, defaultValue));
        return value;
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string value = PlayerPrefs.GetString(key, defaultValue);
        Debug.Log("[SaveManager] Get String - Key: " + key + ", Value: " + value + ", Default: " + defaultValue);
        return value;
    }

    public static bool HasKey(string key)
    {
        bool hasKey = PlayerPrefs.HasKey(key);
        Debug.Log(string.Format("[SaveManager] Has Key - Key: {0}, Exists: {1}", key, hasKey));
        return hasKey;
    }

    // Delete a specific key
    public static void DeleteKey(string key)
    {
        // This does not call Save, so the removal reaches disk at the next Save or setter call.
        PlayerPrefs.DeleteKey(key);
    }

    // Clear all saved data
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
    
    // Manual save method for emergency situations
    public static void Save()
    {
        Debug.Log("[SaveManager] Explicitly saving PlayerPrefs");
        PlayerPrefs.Save();
    }
}
