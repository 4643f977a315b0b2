using UnityEngine;

public class LevelWinManager : MonoBehaviour
{
    [SerializeField]
    private int nextLevel;
    
    [SerializeField]
    private int currentLevel; // The current level this script is on
    
    [SerializeField]
    private GameObject winPanel;
    
    private void Start()
    {
        // Ensure current level is set in the inspector or through another method
        if (currentLevel <= 0)
        {
            Debug.LogError("Current level is not set in LevelWinManager!");
        }
    }
    
    public void ShowWinPanel()
    {
        winPanel.SetActive(true);
        
        // Save the level as complete
        SaveManager.SetInt($"Level_{currentLevel}_Completed", 1);
        
        // Unlock next level if applicable
        if (nextLevel > 0)
        {
            LevelUnlockManager.UnlockLevel(nextLevel);
        }
        
        // Ensure the save is persisted
        SaveManager.Save();
        
        Debug.Log($"Level {currentLevel} completed and saved. Next level {nextLevel} unlocked.");
    }
}
