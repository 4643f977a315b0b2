using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void ExitGame()
    {
        // Call the Unity quit function
        Application.Quit();
    }
}
