using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelWinController : MonoBehaviour
{
    public int levelNumber; // Set this in the inspector for each level (e.g. 5)

    // Call this from your Win Panel UI/Button
    public void OnWinButtonPressed()
    {
        // Mark this level as completed
        SaveManager.SetInt("Level_" + levelNumber + "_Completed", 1);
        
        // Go back to gallery
        SceneManager.LoadScene("Gallery");
    }
}
