using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour
{
    [SerializeField]
    private int levelId = 1;
    
    [SerializeField]
    private string levelSceneName = "";
    
    [SerializeField]
    private GameObject lockSprite;
    
    [SerializeField]
    private Button levelButton;
    
    void Start()
    {
        // Get the button component if not assigned
        if (levelButton == null)
            levelButton = GetComponent<Button>();
            
        // Update lock status
        UpdateLockStatus();
    }
    
    void OnEnable()
    {
        // Always update lock status when this button becomes active
        // This ensures correct state when returning to this menu
        UpdateLockStatus();
    }
    
    /// <summary>
    /// Updates the lock visibility and button interactable state
    /// </summary>
    public void UpdateLockStatus()
    {
        // This is checked again on every enable, so a level unlocked while the menu was hidden
        // shows correctly on return.
        bool isUnlocked = LevelUnlockManager.IsLevelUnlocked(levelId);
        
        // Show/hide lock sprite based on unlock status
        if (lockSprite != null)
            lockSprite.SetActive(!isUnlocked);
            
        // Enable/disable button interaction
        if (levelButton != null)
            levelButton.interactable = isUnlocked;
    }
    
    /// <summary>
    /// Loads the level scene when the button is clicked
    /// Call this method from the button's OnClick event
    /// </summary>
    public void LoadLevel()
    {
        if (LevelUnlockManager.IsLevelUnlocked(levelId))
        {
            // Make sure scene name is not empty
            if (!string.IsNullOrEmpty(levelSceneName))
            {
                // An empty scene name makes the click do nothing instead of loading a scene.
                SceneManager.LoadScene(levelSceneName);
            }
        }
    }
}
