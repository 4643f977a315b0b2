/*
 * Runs a five-slot picture carousel: a centre image with two dimmer neighbours on each side,
 * showing the entries at currentIndex −2 to +2 of galleryImages. The arrow buttons move the index
 * one step. UpdateGalleryDisplay then redraws the slots, either at once or through a fade
 * sequence, and refreshes each slot's lock overlay from the unlockedByDefault flag or the
 * Level_<id>_Completed save key. The enlarge button grows the centre image and hides the rest of
 * the UI, and the exit button reverses this. isFullscreen and isTransitioning gate the arrow and
 * fullscreen handlers so that a new sequence does not start while one runs, and the layout
 * captured in Start is what fullscreen exit and re-enable restore.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class GalleryManager : MonoBehaviour
{
    [Header("Gallery Configuration")]
    [SerializeField] private GalleryImageData[] galleryImages;
    /// <summary>
    /// Instantiated once per slot in Awake; if left empty no overlays exist, and every lock lookup
    /// in imageLocks finds nothing and skips its step.
    /// </summary>
    [SerializeField] private GameObject lockPrefab;
    
    [Header("UI Elements")]
    [SerializeField] private RawImage displayImage;
    /// <summary>
    /// Slots one step left and right of centre, showing currentIndex − 1 and + 1 at 0.7 brightness;
    /// they stay cleared when that index falls outside the list.
    /// </summary>
    [SerializeField] private RawImage secondLeftImage;
    [SerializeField] private RawImage secondRightImage;
    /// <summary>
    /// Slots two steps from centre, showing currentIndex − 2 and + 2 at 0.4 brightness.
    /// </summary>
    [SerializeField] private RawImage thirdLeftImage;
    [SerializeField] private RawImage thirdRightImage;
    /// <summary>
    /// Made non-interactable while the centre picture is locked, and hidden along with the arrows
    /// during fullscreen.
    /// </summary>
    [SerializeField] private Button enlargeButton;
    [SerializeField] private Button exitButton;
    [SerializeField] private Button arrowLeft;
    [SerializeField] private Button arrowRight;
    /// <summary>
    /// Only shown or hidden together with the arrows; no click handler is attached to it here.
    /// </summary>
    [SerializeField] private Button returnButton;
    
    [Header("Settings")]
    [SerializeField] private float fadeDuration = 0.25f;
    [SerializeField] private float fullscreenScaleDuration = 0.3f;
    
    // Constants for brightness and fullscreen scale
    private const float DISPLAY_BRIGHTNESS = 1.0f;
    /// <summary>
    /// Each value is used for all three RGB channels, so the side slots are tinted grey rather than
    /// made transparent; alpha stays 1 and is animated separately by the fades.
    /// </summary>
    private const float SECOND_BRIGHTNESS = 0.7f;
    private const float THIRD_BRIGHTNESS = 0.4f;
    /// <summary>
    /// Multiplies the stored centre size, e.g. 400×300 becomes 880×660 in fullscreen.
    /// </summary>
    private const float FULLSCREEN_SCALE_FACTOR = 2.2f;
    
    // State tracking
    private int currentIndex = 0;
    private bool isFullscreen = false;
    /// <summary>
    /// True from the start of any fade or fullscreen sequence until its final callback; while set,
    /// the arrows and both fullscreen handlers return early.
    /// </summary>
    private bool isTransitioning = false;
    
    // Stored positions and sizes
    private Vector2 displayPos;
    private Vector2 secondLeftPos;
    private Vector2 secondRightPos;
    private Vector2 thirdLeftPos;
    private Vector2 thirdRightPos;
    /// <summary>
    /// Captured in Start together with displayPos; it is the base for the fullscreen target size
    /// and the size restored on exit or re-enable.
    /// </summary>
    private Vector2 originalDisplaySize;

    // Track lock overlays for each image
    private Dictionary<RawImage, GameObject> imageLocks = new Dictionary<RawImage, GameObject>();

    /// <summary>
    /// Called from Awake before LoadUnlockStatus, because that method and UpdateLockStatus look
    /// overlays up in imageLocks keyed by slot; an unassigned slot gets no entry.
    /// </summary>
    private void SetupLockOverlays()
    {
        if (lockPrefab == null)
        {
            Debug.LogError("Lock prefab is not assigned!");
            return;
        }

        // Setup lock for each image
        CreateLockOverlay(displayImage);
        CreateLockOverlay(secondLeftImage);
        CreateLockOverlay(secondRightImage);
        CreateLockOverlay(thirdLeftImage);
        CreateLockOverlay(thirdRightImage);
    }

    private void CreateLockOverlay(RawImage targetImage)
    {
        if (targetImage == null) return;

        // Instantiate the lock prefab as a child of the target image
        GameObject lockObj = Instantiate(lockPrefab, targetImage.transform);
        lockObj.transform.SetAsLastSibling(); // Ensure lock appears on top

        // Set the RectTransform properties to match parent
        RectTransform lockRect = lockObj.GetComponent<RectTransform>();
        // Anchors stretched to the corners with zero offsets make the lock fill its slot exactly,
        // whatever the prefab's own size.
        if (lockRect != null)
        {
            lockRect.anchorMin = Vector2.zero;
            lockRect.anchorMax = Vector2.one;
            lockRect.offsetMin = Vector2.zero;
            lockRect.offsetMax = Vector2.zero;
        }

        // Store reference
        imageLocks[targetImage] = lockObj;

        // Initially hide the lock
        lockObj.SetActive(false);
    }

    /// <summary>
    /// Builds overlays and applies saved unlock state before OnEnable and Start; currentIndex is
    /// still 0 here, so only the slots for indices 0, 1 and 2 are updated.
    /// </summary>
    private void Awake()
    {
        // Ensure DOTween is initialized properly
        if (!DOTween.instance)
        {
            DOTween.Init();
        }
        
        SetupLockOverlays();
        LoadUnlockStatus();
    }
    
    /// <summary>
    /// Runs after the first OnEnable, so the gallery is initialized twice on first activation; the
    /// second pass is the one that follows SaveOriginalPositions.
    /// </summary>
    private void Start()
    {
        // Clear any DOTween instances that might be affecting the scene
        DOTween.Clear();
        
        SetupButtonListeners();
        // Must run before any fullscreen use, since ExitFullscreen and the re-enable restore move
        // the centre image back to these stored values.
        SaveOriginalPositions();
        InitializeGallery();
    }
    
    /// <summary>
    /// Jumps back to the first picture and undoes any fullscreen layout left over from a disable.
    /// </summary>
    private void OnEnable()
    {
        // Refresh when re-enabled
        InitializeGallery();
    }
    
    /// <summary>
    /// KillAll is global, so tweens on other objects stop too; killed sequences never reach their
    /// closing callbacks, which leaves isTransitioning set until OnEnable resets it.
    /// </summary>
    private void OnDisable()
    {
        // Stop all animations when disabled
        DOTween.KillAll(false);
    }
    
    /// <summary>
    /// RemoveAllListeners drops only listeners added from script, so handlers wired in the
    /// Inspector remain in addition to these.
    /// </summary>
    private void SetupButtonListeners()
    {
        if (arrowLeft != null)
        {
            arrowLeft.onClick.RemoveAllListeners(); // Clear any existing listeners
            arrowLeft.onClick.AddListener(PreviousImage);
        }
        
        if (arrowRight != null)
        {
            arrowRight.onClick.RemoveAllListeners(); // Clear any existing listeners
            arrowRight.onClick.AddListener(NextImage);
        }
        
        if (enlargeButton != null)
        {
            enlargeButton.onClick.RemoveAllListeners(); // Clear any existing listeners
            enlargeButton.onClick.AddListener(EnterFullscreen);
        }
        
        if (exitButton != null)
        {
            exitButton.onClick.RemoveAllListeners(); // Clear any existing listeners
            exitButton.onClick.AddListener(ExitFullscreen);
            // Starts hidden; EnterFullscreen shows it, and ExitFullscreen and InitializeGallery
            // hide it again.
            exitButton.gameObject.SetActive(false);
        }
    }
    
    private void SaveOriginalPositions()
    {
        if (displayImage != null) 
        {
            displayPos = displayImage.rectTransform.anchoredPosition;
            originalDisplaySize = displayImage.rectTransform.sizeDelta;
        }
        
        if (secondLeftImage != null) 
            secondLeftPos = secondLeftImage.rectTransform.anchoredPosition;
            
        if (secondRightImage != null) 
            secondRightPos = secondRightImage.rectTransform.anchoredPosition;
            
        if (thirdLeftImage != null) 
            thirdLeftPos = thirdLeftImage.rectTransform.anchoredPosition;
            
        if (thirdRightImage != null) 
            thirdRightPos = thirdRightImage.rectTransform.anchoredPosition;
    }
    
    private void InitializeGallery()
    {
        if (galleryImages == null || galleryImages.Length == 0)
        {
            Debug.LogError("No gallery images assigned!");
            return;
        }
        
        // Always restarts at the first picture rather than keeping the last one viewed.
        currentIndex = 0;
        // A disable kills the fullscreen tweens partway, so the layout they change is put back here
        if ((isFullscreen || isTransitioning) && displayImage != null)
        {
            SetNavigationElementsVisible(true);
            displayImage.rectTransform.anchoredPosition = displayPos;
            displayImage.rectTransform.sizeDelta = originalDisplaySize;
        }
        isFullscreen = false;
        isTransitioning = false;
        
        // Hide exit button
        if (exitButton != null)
        {
            exitButton.gameObject.SetActive(false);
        }
        
        // Update display without animation
        UpdateGalleryDisplay(false);
    }
    
    /// <summary>
    /// Clamps at the last picture instead of wrapping: with 5 images at index 4, currentIndex
    /// becomes 5 and is pulled back to 4, and because it did not change nothing redraws.
    /// </summary>
    public void NextImage()
    {
        // A list of one picture has nowhere to move, so it returns early, as it does in fullscreen
        // and mid-transition.
        if (isFullscreen || isTransitioning || galleryImages == null || galleryImages.Length <= 1)
        {
            return;
        }
        
        int previousIndex = currentIndex;
        currentIndex++;
        
        if (currentIndex >= galleryImages.Length)
        {
            currentIndex = galleryImages.Length - 1;
        }
        
        // Skipping the redraw when the index is unchanged avoids a fade that would show the same
        // pictures again.
        if (previousIndex != currentIndex)
        {
            Debug.Log($"Moving to next image: {previousIndex} -> {currentIndex}");
            UpdateGalleryDisplay(true);
        }
    }
    
    /// <summary>
    /// Mirrors NextImage and clamps at 0: pressing left on the first picture leaves the index at 0
    /// and skips the redraw.
    /// </summary>
    public void PreviousImage()
    {
        if (isFullscreen || isTransitioning || galleryImages == null || galleryImages.Length <= 1)
        {
            return;
        }
        
        int previousIndex = currentIndex;
        currentIndex--;
        
        if (currentIndex < 0)
        {
            currentIndex = 0;
        }
        
        if (previousIndex != currentIndex)
        {
            Debug.Log($"Moving to previous image: {previousIndex} -> {currentIndex}");
            UpdateGalleryDisplay(true);
        }
    }
    
    // Handles all gallery updates, with or without animation
    private void UpdateGalleryDisplay(bool animate)
    {
        if (galleryImages == null || galleryImages.Length == 0)
        {
            Debug.LogWarning("No images assigned to gallery!");
            return;
        }
        
        if (animate)
        {
            FadeAndUpdateImages();
        }
        else
        {
            // Direct path used by InitializeGallery; the fade sequence calls the same method at
            // its midpoint.
            UpdateImagesDirectly();
        }

        // Locks switch immediately even when animating, so during a fade the overlays already show
        // the new pictures' state while the old textures fade out.
        UpdateLockStatus();
    }
    
    /// <summary>
    /// Builds one sequence in which all five slots fade out together, a callback swaps textures at
    /// the midpoint, all five fade back in, and a final callback clears isTransitioning.
    /// </summary>
    private void FadeAndUpdateImages()
    {
        isTransitioning = true;
        
        // Kill any active tweens to prevent conflicts
        DOTween.Kill(displayImage);
        DOTween.Kill(secondLeftImage);
        DOTween.Kill(secondRightImage);
        DOTween.Kill(thirdLeftImage);
        DOTween.Kill(thirdRightImage);
        
        // Create a single sequence for the entire gallery
        Sequence fadeSequence = DOTween.Sequence();
        
        // First fade out all images
        fadeSequence.Append(displayImage.DOFade(0f, fadeDuration));
        // Join starts each tween at the same time as the preceding Append, so the five fades run
        // in parallel rather than one after another.
        fadeSequence.Join(secondLeftImage.DOFade(0f, fadeDuration));
        fadeSequence.Join(secondRightImage.DOFade(0f, fadeDuration));
        fadeSequence.Join(thirdLeftImage.DOFade(0f, fadeDuration));
        fadeSequence.Join(thirdRightImage.DOFade(0f, fadeDuration));
        
        // Then update texture and fade back in
        fadeSequence.AppendCallback(() => {
            UpdateImagesDirectly();
            // The swap sets full alpha, so the slots are made transparent again to fade in
            foreach (RawImage image in new[] { displayImage, secondLeftImage, secondRightImage, thirdLeftImage, thirdRightImage })
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
            }
        });
        
        // Append places the fade-in after the callback, so it begins only once the new textures
        // are set.
        fadeSequence.Append(displayImage.DOFade(1f, fadeDuration));
        fadeSequence.Join(secondLeftImage.DOFade(1f, fadeDuration));
        fadeSequence.Join(secondRightImage.DOFade(1f, fadeDuration));
        fadeSequence.Join(thirdLeftImage.DOFade(1f, fadeDuration));
        fadeSequence.Join(thirdRightImage.DOFade(1f, fadeDuration));
        
        // End transition
        fadeSequence.AppendCallback(() => {
            isTransitioning = false;
        });
        
        // The ease applies to the sequence's whole timeline, not to each fade separately.
        fadeSequence.SetEase(Ease.InOutQuad);
        fadeSequence.Play();
    }

    /// <summary>
    /// Resets every assigned slot to no texture at its tier brightness with full alpha, so a slot
    /// whose index falls outside the list shows only its tint colour.
    /// </summary>
    private void ClearAllTextures()
    {
        // First clear all textures and set default states
        if (displayImage != null)
        {
            displayImage.texture = null;
            displayImage.color = new Color(DISPLAY_BRIGHTNESS, DISPLAY_BRIGHTNESS, DISPLAY_BRIGHTNESS, 1f);
        }

        if (secondLeftImage != null)
        {
            secondLeftImage.texture = null;
            secondLeftImage.color = new Color(SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, 1f);
        }

        if (secondRightImage != null)
        {
            secondRightImage.texture = null;
            secondRightImage.color = new Color(SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, 1f);
        }

        if (thirdLeftImage != null)
        {
            thirdLeftImage.texture = null;
            thirdLeftImage.color = new Color(THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, 1f);
        }

        if (thirdRightImage != null)
        {
            thirdRightImage.texture = null;
            thirdRightImage.color = new Color(THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, 1f);
        }
    }

    /// <summary>
    /// Slot offset k shows galleryImages[currentIndex + k] for k from −2 to 2; e.g. at index 1 of 4
    /// pictures, thirdLeft (−1) stays cleared, and the other slots show 0, 1, 2 and 3.
    /// </summary>
    private void UpdateImagesDirectly()
    {
        // Clear everything first
        ClearAllTextures();

        // Update center (display) image
        if (displayImage != null && currentIndex >= 0 && currentIndex < galleryImages.Length)
        {
            // Locked entries still get their texture here; only the overlay set by
            // UpdateLockStatus marks them.
            Sprite displaySprite = galleryImages[currentIndex].GetPreferredImage();
            if (displaySprite != null)
            {
                displayImage.texture = displaySprite.texture;
                displayImage.color = new Color(DISPLAY_BRIGHTNESS, DISPLAY_BRIGHTNESS, DISPLAY_BRIGHTNESS, 1f);
            }
        }

        // Update second left
        int secondLeftIdx = currentIndex - 1;
        if (secondLeftImage != null && secondLeftIdx >= 0 && secondLeftIdx < galleryImages.Length)
        {
            Sprite secondLeftSprite = galleryImages[secondLeftIdx].GetPreferredImage();
            if (secondLeftSprite != null)
            {
                secondLeftImage.texture = secondLeftSprite.texture;
                secondLeftImage.color = new Color(SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, 1f);
            }
        }

        // Update second right
        int secondRightIdx = currentIndex + 1;
        if (secondRightImage != null && secondRightIdx >= 0 && secondRightIdx < galleryImages.Length)
        {
            Sprite secondRightSprite = galleryImages[secondRightIdx].GetPreferredImage();
            if (secondRightSprite != null)
            {
                secondRightImage.texture = secondRightSprite.texture;
                secondRightImage.color = new Color(SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, SECOND_BRIGHTNESS, 1f);
            }
        }

        // Update third left
        int thirdLeftIdx = currentIndex - 2;
        if (thirdLeftImage != null && thirdLeftIdx >= 0 && thirdLeftIdx < galleryImages.Length)
        {
            Sprite thirdLeftSprite = galleryImages[thirdLeftIdx].GetPreferredImage();
            if (thirdLeftSprite != null)
            {
                thirdLeftImage.texture = thirdLeftSprite.texture;
                thirdLeftImage.color = new Color(THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, 1f);
            }
        }

        // Update third right
        int thirdRightIdx = currentIndex + 2;
        if (thirdRightImage != null && thirdRightIdx >= 0 && thirdRightIdx < galleryImages.Length)
        {
            Sprite thirdRightSprite = galleryImages[thirdRightIdx].GetPreferredImage();
            if (thirdRightSprite != null)
            {
                thirdRightImage.texture = thirdRightSprite.texture;
                thirdRightImage.color = new Color(THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, THIRD_BRIGHTNESS, 1f);
            }
        }
    }

    /// <summary>
    /// Uses the same −2..+2 offsets as UpdateImagesDirectly; a slot with no picture has its overlay
    /// hidden so an empty slot does not look locked, and the enlarge button follows the centre
    /// picture's state.
    /// </summary>
    private void UpdateLockStatus()
    {
        // Update lock for center (display) image
        if (currentIndex >= 0 && currentIndex < galleryImages.Length)
        {
            bool isUnlocked = IsImageUnlocked(galleryImages[currentIndex].imageId);
            if (imageLocks.TryGetValue(displayImage, out GameObject displayLock))
            {
                displayLock.SetActive(!isUnlocked);
            }
            if (enlargeButton != null)
            {
                // A locked centre picture cannot be enlarged from the button; EnterFullscreen
                // repeats the same check.
                enlargeButton.interactable = isUnlocked;
            }
        }

        // Update lock for second left image
        int secondLeftIdx = currentIndex - 1;
        if (secondLeftIdx >= 0 && secondLeftIdx < galleryImages.Length)
        {
            bool isUnlocked = IsImageUnlocked(galleryImages[secondLeftIdx].imageId);
            if (imageLocks.TryGetValue(secondLeftImage, out GameObject lockObj))
            {
                lockObj.SetActive(!isUnlocked);
            }
        }
        else if (imageLocks.TryGetValue(secondLeftImage, out GameObject lockObj))
        {
            lockObj.SetActive(false);
        }

        // Update lock for second right image
        int secondRightIdx = currentIndex + 1;
        if (secondRightIdx >= 0 && secondRightIdx < galleryImages.Length)
        {
            bool isUnlocked = IsImageUnlocked(galleryImages[secondRightIdx].imageId);
            if (imageLocks.TryGetValue(secondRightImage, out GameObject lockObj))
            {
                lockObj.SetActive(!isUnlocked);
            }
        }
        else if (imageLocks.TryGetValue(secondRightImage, out GameObject lockObj))
        {
            lockObj.SetActive(false);
        }

        // Update lock for third left image
        int thirdLeftIdx = currentIndex - 2;
        if (thirdLeftIdx >= 0 && thirdLeftIdx < galleryImages.Length)
        {
            bool isUnlocked = IsImageUnlocked(galleryImages[thirdLeftIdx].imageId);
            if (imageLocks.TryGetValue(thirdLeftImage, out GameObject lockObj))
            {
                lockObj.SetActive(!isUnlocked);
            }
        }
        else if (imageLocks.TryGetValue(thirdLeftImage, out GameObject lockObj))
        {
            lockObj.SetActive(false);
        }

        // Update lock for third right image
        int thirdRightIdx = currentIndex + 2;
        if (thirdRightIdx >= 0 && thirdRightIdx < galleryImages.Length)
        {
            bool isUnlocked = IsImageUnlocked(galleryImages[thirdRightIdx].imageId);
            if (imageLocks.TryGetValue(thirdRightImage, out GameObject lockObj))
            {
                lockObj.SetActive(!isUnlocked);
            }
        }
        else if (imageLocks.TryGetValue(thirdRightImage, out GameObject lockObj))
        {
            lockObj.SetActive(false);
        }
    }
    
    /// <summary>
    /// Grants access if any entry with this id is flagged unlockedByDefault; otherwise it reads the
    /// save key, where only the value 1 counts and a missing key defaults to 0, meaning locked. It
    /// logs on every call.
    /// </summary>
    private bool IsImageUnlocked(int imageId)
    {
        if (galleryImages == null) return false;

        // Check local setting first
        for (int i = 0; i < galleryImages.Length; i++)
        {
            if (galleryImages[i].imageId == imageId && galleryImages[i].unlockedByDefault)
            {
                return true;
            }
        }

        // Check save data using level completion
        bool isUnlocked = SaveManager.GetInt($"Level_{imageId}_Completed", 0) == 1;
        Debug.Log($"Checking gallery image {imageId} unlock status - Level completed: {isUnlocked}");
        return isUnlocked;
    }
    
    /// <summary>
    /// Writes the same key that GalleryUnlockManager.UnlockImage writes, saves, then redraws lock
    /// state for the pictures currently in the five slots.
    /// </summary>
    public void UnlockImage(int imageId)
    {
        // Mark the level as completed, which will unlock the gallery image
        SaveManager.SetInt($"Level_{imageId}_Completed", 1);
        SaveManager.Save();
        
        Debug.Log($"Unlocking gallery image {imageId} - Setting Level_{imageId}_Completed");
        
        // Update unlock status
        LoadUnlockStatus();
    }
    
    /// <summary>
    /// Walks every entry, but only those within two places of currentIndex map to a slot;
    /// GetImageAtIndex drops the rest. It checks only the entry's own unlockedByDefault flag, not
    /// those of other entries sharing the id as IsImageUnlocked does.
    /// </summary>
    private void LoadUnlockStatus()
    {
        if (galleryImages == null) return;

        for (int i = 0; i < galleryImages.Length; i++)
        {
            bool isUnlocked = galleryImages[i].unlockedByDefault || 
                              SaveManager.GetInt($"Level_{galleryImages[i].imageId}_Completed", 0) == 1;
            
            Debug.Log($"Loading unlock status for gallery image {galleryImages[i].imageId} - Unlocked: {isUnlocked}");
            
            // Update the image display if it's currently visible
            UpdateImageLockStatus(i, isUnlocked);
        }
    }

    /// <summary>
    /// Unlike UpdateImagesDirectly, it only sets textures for unlocked entries and never clears
    /// one, and it leaves brightness as it is.
    /// </summary>
    private void UpdateImageLockStatus(int index, bool isUnlocked)
    {
        if (index < 0 || index >= galleryImages.Length) return;

        // Find the corresponding image component
        RawImage targetImage = GetImageAtIndex(index);
        if (targetImage == null) return;

        // Update lock visibility
        if (imageLocks.TryGetValue(targetImage, out GameObject lockObj))
        {
            lockObj.SetActive(!isUnlocked);
        }
        if (targetImage == displayImage && enlargeButton != null)
        {
            enlargeButton.interactable = isUnlocked;
        }

        // Update texture if unlocked
        if (isUnlocked)
        {
            // A missing sprite leaves the slot's current texture in place.
            Sprite sprite = galleryImages[index].GetPreferredImage();
            if (sprite != null)
            {
                targetImage.texture = sprite.texture;
            }
        }
    }

    /// <summary>
    /// Inverse of the slot offsets: e.g. with currentIndex 3, index 1 maps to thirdLeftImage and
    /// index 6 to null.
    /// </summary>
    private RawImage GetImageAtIndex(int index)
    {
        if (index == currentIndex) return displayImage;
        if (index == currentIndex - 1) return secondLeftImage;
        if (index == currentIndex + 1) return secondRightImage;
        if (index == currentIndex - 2) return thirdLeftImage;
        if (index == currentIndex + 2) return thirdRightImage;
        return null;
    }
    
    /// <summary>
    /// Refuses a locked picture even if the enlarge button was left interactable, then moves the
    /// centre image to anchored position zero while growing it to 2.2 times its stored size and
    /// bringing its colour to white.
    /// </summary>
    private void EnterFullscreen()
    {
        if (isTransitioning || isFullscreen || currentIndex >= galleryImages.Length || !IsImageUnlocked(galleryImages[currentIndex].imageId))
        {
            return;
        }
        
        isFullscreen = true;
        isTransitioning = true;
        
        // Hide navigation elements
        SetNavigationElementsVisible(false);
        
        // Show exit button
        if (exitButton != null)
        {
            exitButton.gameObject.SetActive(true);
        }
        
        // Scale up display image
        if (displayImage != null)
        {
            Sequence fullscreenSequence = DOTween.Sequence();
            Vector2 targetSize = originalDisplaySize * FULLSCREEN_SCALE_FACTOR;
            
            // All three tweens start at time 0 and share the duration, so position, size and
            // colour finish together before the callback clears isTransitioning.
            fullscreenSequence.Append(displayImage.rectTransform.DOAnchorPos(Vector2.zero, fullscreenScaleDuration));
            fullscreenSequence.Join(displayImage.rectTransform.DOSizeDelta(targetSize, fullscreenScaleDuration));
            fullscreenSequence.Join(displayImage.DOColor(Color.white, fullscreenScaleDuration));
            
            fullscreenSequence.AppendCallback(() => {
                isTransitioning = false;
            });
            
            fullscreenSequence.SetEase(Ease.OutQuad);
            fullscreenSequence.Play();
        }
        else
        {
            // With no centre image there is nothing to animate, so the transition ends at once
            // while the state still counts as fullscreen.
            isTransitioning = false;
        }
    }
    
    /// <summary>
    /// isFullscreen drops at once, but the arrows stay blocked by isTransitioning until the shrink
    /// finishes.
    /// </summary>
    private void ExitFullscreen()
    {
        if (isTransitioning || !isFullscreen)
        {
            return;
        }
        
        isFullscreen = false;
        isTransitioning = true;
        
        // Hide exit button
        if (exitButton != null)
        {
            exitButton.gameObject.SetActive(false);
        }
        
        // Scale down display image and restore original position/size
        if (displayImage != null)
        {
            Sequence exitSequence = DOTween.Sequence();
            
            exitSequence.Append(displayImage.rectTransform.DOAnchorPos(displayPos, fullscreenScaleDuration));
            exitSequence.Join(displayImage.rectTransform.DOSizeDelta(originalDisplaySize, fullscreenScaleDuration));
            exitSequence.Join(displayImage.DOColor(new Color(DISPLAY_BRIGHTNESS, DISPLAY_BRIGHTNESS, DISPLAY_BRIGHTNESS, 1f), fullscreenScaleDuration));
            
            exitSequence.AppendCallback(() => {
                // Navigation comes back only after the image has shrunk, so the side slots do not
                // reappear under the enlarged picture.
                SetNavigationElementsVisible(true);
                isTransitioning = false;
            });
            
            exitSequence.SetEase(Ease.InQuad);
            exitSequence.Play();
        }
        else
        {
            SetNavigationElementsVisible(true);
            isTransitioning = false;
        }
    }
    
    // Helper method to toggle navigation visibility
    private void SetNavigationElementsVisible(bool visible)
    {
        if (arrowLeft != null)
            arrowLeft.gameObject.SetActive(visible);
            
        if (arrowRight != null)
            arrowRight.gameObject.SetActive(visible);
            
        // The enlarge button hides too, so during fullscreen the exit button and centre image are
        // the only controls left visible.
        if (enlargeButton != null)
            enlargeButton.gameObject.SetActive(visible);
            
        if (returnButton != null)
            returnButton.gameObject.SetActive(visible);
        
        // Also hide/show the other gallery images
        if (secondLeftImage != null)
            secondLeftImage.gameObject.SetActive(visible);
            
        if (secondRightImage != null)
            secondRightImage.gameObject.SetActive(visible);
            
        if (thirdLeftImage != null)
            thirdLeftImage.gameObject.SetActive(visible);
            
        if (thirdRightImage != null)
            thirdRightImage.gameObject.SetActive(visible);

        // Hide any currently shown locks when navigation is hidden
        foreach (var kvp in imageLocks)
        {
            // Only overlays currently shown are touched: hiding switches them off, and showing
            // leaves them as they are, which is why UpdateLockStatus follows.
            if (kvp.Value != null && kvp.Value.activeSelf)
            {
                kvp.Value.SetActive(visible && kvp.Value.activeSelf);
            }
        }

        // Showing navigation again brings back the locks of the pictures in view
        if (visible)
        {
            UpdateLockStatus();
        }
    }
}
