/*
 * Shows a locked overlay over one gallery item until the save key Level_<requiredLevel>_Completed
 * equals 1, and rechecks on Start and on every enable.
 */
using UnityEngine;

public class GalleryUnlocker : MonoBehaviour
{
    [SerializeField] private int requiredLevel;
    [SerializeField] private GameObject lockedOverlay;

    private void Start()
    {
        UpdateLockStatus();
    }

    private void OnEnable()
    {
        UpdateLockStatus();
    }

    private void UpdateLockStatus()
    {
        // A zero or negative level counts as unconfigured and leaves the overlay as it is.
        if (requiredLevel <= 0)
        {
            Debug.LogError("Required level not set for GalleryUnlocker!");
            return;
        }

        bool isUnlocked = SaveManager.GetInt($"Level_{requiredLevel}_Completed", 0) == 1;
        lockedOverlay.SetActive(!isUnlocked);
        
        Debug.Log($"Gallery item for level {requiredLevel} - Completed: {isUnlocked} (Using key: Level_{requiredLevel}_Completed)");
    }
}
