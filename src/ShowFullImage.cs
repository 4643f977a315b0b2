/*
 * Shows and hides a full-screen Image with a paired close button when the trigger button is
 * clicked, and disables the trigger on every frame that the lock object is active in the
 * hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFullImage : MonoBehaviour
{
    public Button triggerButton;
    public Button closeButton;
    public Image fullScreenImage;
    public GameObject lockObject;

    void Start()
    {
        if (fullScreenImage != null)
        {
            fullScreenImage.gameObject.SetActive(false);
        }

        if (closeButton != null)
        {
            closeButton.gameObject.SetActive(false);
        }

        if (triggerButton != null)
        {
            triggerButton.onClick.AddListener(DisplayImage);
        }

        if (closeButton != null)
        {
            closeButton.onClick.AddListener(CloseImage);
        }

        // Initial lock check
        CheckLockStatus();
    }

    /// <summary>
    /// Polling every frame picks up the lock being switched by other scripts without needing any
    /// notification.
    /// </summary>
    void Update()
    {
        // Continuously check lock status
        CheckLockStatus();
    }

    void CheckLockStatus()
    {
        // Check if lock exists and is active
        if (lockObject != null && lockObject.activeInHierarchy)
        {
            triggerButton.interactable = false;
        }
        else
        {
            triggerButton.interactable = true;
        }
    }

    void DisplayImage()
    {
        if (fullScreenImage != null)
        {
            fullScreenImage.gameObject.SetActive(true);
            RectTransform rt = fullScreenImage.rectTransform;
            // Anchors stretched to the parent's corners with zero offsets make the image cover its
            // whole parent rect.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }

        if (closeButton != null)
        {
            closeButton.gameObject.SetActive(true);
        }
    }

    void CloseImage()
    {
        if (fullScreenImage != null)
        {
            fullScreenImage.gameObject.SetActive(false);
        }

        if (closeButton != null)
        {
            closeButton.gameObject.SetActive(false);
        }
    }
}
