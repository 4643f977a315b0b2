using UnityEngine;
using UnityEngine.UI;

public class ObjectUnhider : MonoBehaviour
{
    public GameObject objectToUnhide; // The object to unhide
    public Button[] buttonsToHideOn; // Array of buttons to listen to

    private void Start()
    {
        // Add listeners for each button to hide the object when clicked
        if (buttonsToHideOn != null)
        {
            // Every assigned button hides the object; null entries in the array are skipped.
            foreach (Button button in buttonsToHideOn)
            {
                if (button != null)
                {
                    button.onClick.AddListener(HideObject);
                }
            }
        }
    }

    public void UnhideObject() // Normal unhide
    {
        if (objectToUnhide != null)
        {
            objectToUnhide.SetActive(true);
        }
    }

    public void HideObject() // New function to hide the object
    {
        if (objectToUnhide != null)
        {
            objectToUnhide.SetActive(false);
        }
    }

    /// <summary>
    /// Toggling uses activeSelf, so a parent's inactive state does not affect the result.
    /// </summary>
    public void ToggleObject() // Toggle visibility
    {
        if (objectToUnhide != null)
        {
            objectToUnhide.SetActive(!objectToUnhide.activeSelf);
        }
    }
}
