using UnityEngine;
using UnityEngine.SceneManagement; // Required to reset the scene

public class SceneReset : MonoBehaviour
{
    public void ResetScene()
    {
        // Reloads the active scene by build index, which discards its current runtime state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
