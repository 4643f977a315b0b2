using UnityEngine;

/// <summary>
/// Shows and hides a single panel. popupPanel must be assigned, or both methods throw.
/// </summary>
public class PopupController : MonoBehaviour
{
    // Assign your popup panel in the Unity editor.
    public GameObject popupPanel;

    public void ShowPopup()
    {
        popupPanel.SetActive(true);
    }

    public void HidePopup()
    {
        popupPanel.SetActive(false);
    }
}
