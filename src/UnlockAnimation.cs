/*
 * Shows a locked object and, when PlayUnlockAnimation is called, shakes it with random offsets for
 * shakeDuration seconds. It then hides the locked object and shows the unlocked one.
 * AnimationSequence waits for ShakeLocked to finish, so the swap happens only after the locked
 * object is back at its starting pose.
 */
using UnityEngine;

public class UnlockAnimation : MonoBehaviour
{
    [Header("Game Objects")]
    [Tooltip("The locked object to display initially")]
    public GameObject lockedObject;
    [Tooltip("The unlocked object to display after animation")]
    public GameObject unlockedObject;
    
    [Header("Animation Settings")]
    [Tooltip("Duration of the shake animation")]
    public float shakeDuration = 1.0f;
    [Tooltip("Intensity of the shake (higher = more shake)")]
    public float shakeIntensity = 10f;
    [Tooltip("Duration of the fade out animation")]
    public float fadeOutDuration = 0.8f;
    
    // References
    private RectTransform mainRectTransform;
    private RectTransform lockedRectTransform;
    
    void Awake()
    {
        mainRectTransform = GetComponent<RectTransform>();
        
        // Awake returns early if either object is missing, leaving both objects' active states as
        // they were set in the scene.
        if (lockedObject == null || unlockedObject == null)
        {
            Debug.LogError("Locked or Unlocked objects not assigned in UnlockAnimation script!");
            return;
        }
        
        lockedRectTransform = lockedObject.GetComponent<RectTransform>();
        
        if (lockedRectTransform == null)
        {
            Debug.LogError("Locked object must have a RectTransform component!");
            return;
        }
        
        // Initially make the locked image visible and unlocked invisible
        lockedObject.SetActive(true);
        unlockedObject.SetActive(false);
    }
    
    public void PlayUnlockAnimation()
    {
        StartCoroutine(AnimationSequence());
    }
    
    private System.Collections.IEnumerator AnimationSequence()
    {
        // Shake the locked image
        yield return StartCoroutine(ShakeLocked());
        
        // Switch to unlocked image
        SwitchToUnlocked();
    }
    
    private System.Collections.IEnumerator ShakeLocked()
    {
        // Captures the starting pose so each frame's offset is measured from it instead of
        // building up over frames.
        Vector3 originalPosition = lockedObject.transform.localPosition;
        Quaternion originalRotation = lockedObject.transform.localRotation;
        
        float elapsedTime = 0f;
        
        while (elapsedTime < shakeDuration)
        {
            // Create random shake offsets
            float xOffset = Random.Range(-1f, 1f) * shakeIntensity;
            float yOffset = Random.Range(-1f, 1f) * shakeIntensity;
            // Rotation jitter is up to 5 degrees either way around z, whatever shakeIntensity is.
            float rotationOffset = Random.Range(-5f, 5f);
            
            // Apply shake
            lockedObject.transform.localPosition = originalPosition + new Vector3(xOffset, yOffset, 0);
            lockedObject.transform.localRotation = originalRotation * Quaternion.Euler(0, 0, rotationOffset);
            
            // Time advances after the offset is applied, so at least one shake frame runs when
            // shakeDuration is positive. With zero or less, no frame runs.
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        // Reset to original position and rotation
        lockedObject.transform.localPosition = originalPosition;
        lockedObject.transform.localRotation = originalRotation;
    }
    
    private void SwitchToUnlocked()
    {
        // Simply switch from locked to unlocked without animation
        lockedObject.SetActive(false);
        unlockedObject.SetActive(true);
    }
}
