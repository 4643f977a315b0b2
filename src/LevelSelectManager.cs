using UnityEngine;
using UnityEngine.UI;

public class LevelSelectManager : MonoBehaviour
{
    public Button[] levelButtons;
    public GameObject[] lockOverlays;

    void Start()
    {
        // Set Level 1 as always unlocked
        levelButtons[0].interactable = true;
        
        // Update all other levels based on unlock status
        for (int i = 1; i < levelButtons.Length; i++)
        {
            // Button index i stands for level i + 1, and the overlay array is shifted by one
            // because level 1 has no overlay.
            bool isUnlocked = LevelUnlockManager.IsLevelUnlocked(i + 1);
            levelButtons[i].interactable = isUnlocked;
            if (i - 1 < lockOverlays.Length && lockOverlays[i - 1] != null)
            {
                lockOverlays[i - 1].SetActive(!isUnlocked);
            }
        }
    }
}
