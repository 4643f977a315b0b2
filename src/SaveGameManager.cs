using UnityEngine;

public class SaveGameManager : MonoBehaviour
{
    /// <summary>
    /// Only flushes PlayerPrefs to disk; it writes no values of its own.
    /// </summary>
    public void OnSaveButtonClick()
    {
        SaveManager.Save(); // Ensure progress is stored before quitting
    }
}
