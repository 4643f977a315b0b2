using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneLoaderByName : MonoBehaviour
{
    // The name of the scene to load. You can set this in the Inspector.
    public string sceneName;

    // This function is called by the button's onClick event.
    public void LoadScene()
    {
        // Check if the scene name is valid before trying to load it.
        if (string.IsNullOrEmpty(sceneName))
        {
            // An empty or null name stops here, before any memory cleanup or load.
            Debug.LogError("Scene name is not set in the Inspector.");
            return;
        }

        // Don't use a coroutine, just load the scene directly
        // This ensures immediate scene loading
        System.GC.Collect();
        // Garbage collection and asset unloading both run synchronously, right before LoadScene
        // replaces the current scene.
        Resources.UnloadUnusedAssets();
        SceneManager.LoadScene(sceneName);
    }
    
    private IEnumerator LoadSceneRoutine()
    {
        // This is kept for reference but no longer used
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }
}
