/*
 * Wires a button that wipes all saved progress and then reloads the active scene, so its objects
 * start again from the cleared data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ResetProgress : MonoBehaviour
{
    public Button resetButton;

    void Start()
    {
        if (resetButton != null)
        {
            // Clearing existing listeners first keeps the reset from being registered twice on
            // this button.
            resetButton.onClick.RemoveAllListeners();
            resetButton.onClick.AddListener(ResetPlayerProgress);
        }
        else
        {
            Debug.LogError("Reset button is not assigned in the Inspector!");
        }
    }

    void ResetPlayerProgress()
    {
        // Delete all saved player progress data
        SaveManager.DeleteAll();
        
        Debug.Log("Player progress has been reset.");
        
        // Reload the current scene to reflect the reset
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
