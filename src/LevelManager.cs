using UnityEngine;

public class LevelManager : MonoBehaviour
{
    [SerializeField] 
    private int galleryImageToUnlock = 1;
    
    [SerializeField]
    private int levelToUnlock;
    [SerializeField]
    private GameObject winPanel;
    
    private void Start()
    {
        // Always ensure win panel is hidden at start
        if (winPanel != null)
        {
            winPanel.SetActive(false);
        }
    }
    
    /// <summary>
    /// Called when a level is completed - unlocks the gallery image and next level
    /// </summary>
    public void OnLevelComplete()
    {
        // Unlock the gallery image for this level
        GalleryUnlockManager.UnlockImage(galleryImageToUnlock);
        
        // Unlock next level if applicable
        if (levelToUnlock > 0)
        {
            LevelUnlockManager.UnlockLevel(levelToUnlock);
            Debug.Log("Level unlocked: " + levelToUnlock);
        }
        
        Debug.Log("Level completed! Gallery image unlocked: " + galleryImageToUnlock);
        
        // Show win UI if assigned
        if (winPanel != null)
        {
            winPanel.SetActive(true);
        }
    }
    
    // Method to manually trigger win condition (for testing)
    public void ShowWinPanel()
    {
        // Calls the full completion path, so it saves unlocks as well as showing the panel.
        OnLevelComplete();
    }
}
