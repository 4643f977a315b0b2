using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// One card of the matching game. The selection state is static and shared by every card, so at
/// most one pair is compared at a time.
/// </summary>
public class Flipper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Card Settings")]
    [Tooltip("Unique ID for matching. Cards with the same ID will match.")]
    public int cardID;

    [Tooltip("The sprite to show on the back of the card")]
    public Sprite backSprite;

    [Tooltip("The sprite to show on the front of the card (default state)")]
    public Sprite frontSprite;

    [Header("Animation Settings")]
    [Tooltip("Duration of the flip animation in seconds")]
    public float flipDuration = 0.5f;

    [Tooltip("Curve to control the flip animation")]
    public AnimationCurve flipCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("Hover Effects")]
    [Tooltip("Minimum percentage to enlarge the card when hovering")]
    public float minHoverEnlargement = 5f;

    [Tooltip("Maximum percentage to enlarge the card when hovering")]
    public float maxHoverEnlargement = 15f;

    [Tooltip("Minimum tilt angle in degrees when hovering")]
    public float minHoverTiltAmount = 2f;

    [Tooltip("Maximum tilt angle in degrees when hovering")]
    public float maxHoverTiltAmount = 8f;

    [Header("Gradient Frame Settings")]
    [Tooltip("Width of the frame in world units")]
    public float frameWidth = 0.1f;

    [Tooltip("First color in the gradient frame")]
    public Color frameColor1 = Color.red;

    [Tooltip("Second color in the gradient frame")]
    public Color frameColor2 = Color.yellow;

    [Tooltip("Third color in the gradient frame")]
    public Color frameColor3 = Color.green;

    [Tooltip("Fourth color in the gradient frame")]
    public Color frameColor4 = Color.blue;

    [Tooltip("Fifth color in the gradient frame")]
    public Color frameColor5 = Color.magenta;

    [Tooltip("Speed of the gradient animation (0 for static)")]
    [Range(0f, 5f)]
    public float gradientAnimationSpeed = 1f;

    // Frame segments for each side of the card
    private RectTransform[] frameSegments = new RectTransform[4];
    private Image[] frameImages = new Image[4];

    [Tooltip("Duration of hover animation in seconds")]
    public float hoverAnimationDuration = 0.2f;

    [Header("Click Protection")]
    [Tooltip("Minimum time between clicks in seconds")]
    public static float clickDelay = 0.5f;

    [Tooltip("Should we use click delay protection?")]
    public static bool useClickDelay = true;

    private Image cardImage;
    private Button cardButton;
    private bool isFlipped = false;
    private bool isFlipping = false;
    /// <summary>
    /// firstFlipped and secondFlipped hold the current pair. Both are cleared together only after
    /// the match or mismatch coroutine finishes.
    /// </summary>
    private static Flipper firstFlipped = null;
    private static Flipper secondFlipped = null;
    private static bool isProcessingMatch = false;
    private bool isMatched = false;
    private bool hasBeenFlippedBefore = false;
    private bool isHovering = false;

    // For tilt effect
    private Vector3 originalScale;
    private Quaternion originalRotation;
    private Coroutine hoverCoroutine;
    private Coroutine gradientAnimationCoroutine;

    // Track gradient animation offset
    private float gradientOffset = 0f;

    // Static variables for click protection
    private static float lastClickTime = 0f;
    /// <summary>
    /// This is set when the second card of a pair is clicked and before its flip finishes. It
    /// blocks clicks and hover until the pair is resolved.
    /// </summary>
    private static bool globalLock = false;
    /// <summary>
    /// Set when the first card of a pair is clicked, before its flip ends and registers it as
    /// firstFlipped, so a second click locks even while the first card is still turning.
    /// </summary>
    private static bool isFirstCardClicked = false;

    // Event for when cards match
    public delegate void CardFlippedEvent(int cardID);
    public delegate void CardMatchedEvent(int cardID);
    public delegate void CardMismatchEvent(int cardID1, int cardID2);
    public static event CardMatchedEvent OnCardsMatched;
    public static event CardFlippedEvent OnCardFlipped;
    public static event CardMismatchEvent OnMismatch;

    private void Awake()
    {
        cardImage = GetComponent<Image>();
        cardButton = GetComponent<Button>();

        // Ensure we have required components
        if (cardImage == null)
        {
            cardImage = gameObject.AddComponent<Image>();
        }

        if (cardButton == null)
        {
            cardButton = gameObject.AddComponent<Button>();
        }

        // Create the frame around the card
        CreateGradientFrame();

        // Store original transform values for animation
        originalScale = transform.localScale;
        // This is captured before any hover tilt, so leaving a card returns it to its rotation at
        // Awake.
        originalRotation = transform.rotation;

        // Start with card showing front
        cardImage.sprite = frontSprite;

        // Set up click handler
        cardButton.onClick.AddListener(OnCardClicked);
    }

    private void CreateGradientFrame()
    {
        // Create a parent container directly on the card itself
        Transform existingFrame = transform.Find("CardFrame");
        if (existingFrame != null)
        {
            Destroy(existingFrame.gameObject);
        }

        // Create a container
        GameObject frameObj = new GameObject("CardFrame");
        frameObj.transform.SetParent(transform);
        frameObj.transform.localPosition = Vector3.zero;
        frameObj.transform.localRotation = Quaternion.identity;
        frameObj.transform.localScale = Vector3.one;

        // Add a rect transform
        RectTransform frameRect = frameObj.AddComponent<RectTransform>();
        frameRect.anchorMin = new Vector2(0, 0);
        frameRect.anchorMax = new Vector2(1, 1);
        frameRect.offsetMin = Vector2.zero;
        frameRect.offsetMax = Vector2.zero;

        // Get the actual card size for scaling calculations
        RectTransform cardRect = GetComponent<RectTransform>();
        float cardWidth = cardRect.rect.width;
        float cardHeight = cardRect.rect.height;

        // Create the four frame segments
        string[] sideNames = new string[] { "Top", "Right", "Bottom", "Left" };

        for (int i = 0; i < sideNames.Length; i++)
        {
            GameObject segment = new GameObject(sideNames[i]);
            segment.transform.SetParent(frameObj.transform);
            segment.transform.localPosition = Vector3.zero;
            segment.transform.localRotation = Quaternion.identity;
            segment.transform.localScale = Vector3.one;

            RectTransform segmentRect = segment.AddComponent<RectTransform>();
            frameSegments[i] = segmentRect;

            // Position each segment on its respective side
            switch (i)
            {
                case 0: // Top
                    segmentRect.anchorMin = new Vector2(0, 1);
                    segmentRect.anchorMax = new Vector2(1, 1);
                    segmentRect.pivot = new Vector2(0.5f, 0);
                    // The width axis of sizeDelta stays at zero, so the segment stretches across
                    // the anchors. Only its thickness comes from frameWidth, and the pivot places
                    // it just outside the card edge.
                    segmentRect.sizeDelta = new Vector2(0, frameWidth);
                    segmentRect.anchoredPosition = new Vector2(0, 0);
                    break;
                case 1: // Right
                    segmentRect.anchorMin = new Vector2(1, 0);
                    segmentRect.anchorMax = new Vector2(1, 1);
                    segmentRect.pivot = new Vector2(0, 0.5f);
                    segmentRect.sizeDelta = new Vector2(frameWidth, 0);
                    segmentRect.anchoredPosition = new Vector2(0, 0);
                    break;
                case 2: // Bottom
                    segmentRect.anchorMin = new Vector2(0, 0);
                    segmentRect.anchorMax = new Vector2(1, 0);
                    segmentRect.pivot = new Vector2(0.5f, 1);
                    segmentRect.sizeDelta = new Vector2(0, frameWidth);
                    segmentRect.anchoredPosition = new Vector2(0, 0);
                    break;
                case 3: // Left
                    segmentRect.anchorMin = new Vector2(0, 0);
                    segmentRect.anchorMax = new Vector2(0, 1);
                    segmentRect.pivot = new Vector2(1, 0.5f);
                    segmentRect.sizeDelta = new Vector2(frameWidth, 0);
                    segmentRect.anchoredPosition = new Vector2(0, 0);
                    break;
            }

            // Add image component for the segment
            Image segmentImage = segment.AddComponent<Image>();
            frameImages[i] = segmentImage;

            // Initialize with transparent color
            segmentImage.color = new Color(1f, 1f, 1f, 0f);
            // The segments sit outside the card edge, so as raycast targets they would take
            // pointer events meant for the card or its neighbours.
            segmentImage.raycastTarget = false; // Ensure it doesn't block clicks
        }

        // Initialize the gradient colors
        UpdateGradientColors();

        // Hide the frame initially
        SetFrameVisibility(false);
    }

    private void SetFrameVisibility(bool visible)
    {
        // Update each frame segment's visibility
        for (int i = 0; i < frameImages.Length; i++)
        {
            if (frameImages[i] != null)
            {
                // Set the alpha to fully visible or transparent
                Color segmentColor = frameImages[i].color;
                frameImages[i].color = new Color(
                    segmentColor.r,
                    segmentColor.g,
                    segmentColor.b,
                    visible ? 1f : 0f);
            }
        }

        // Start or stop the gradient animation if visible
        if (visible && gradientAnimationSpeed > 0)
        {
            if (gradientAnimationCoroutine != null)
            {
                StopCoroutine(gradientAnimationCoroutine);
            }
            gradientAnimationCoroutine = StartCoroutine(AnimateGradient());
        }
        else if (!visible && gradientAnimationCoroutine != null)
        {
            StopCoroutine(gradientAnimationCoroutine);
            gradientAnimationCoroutine = null;
        }
    }

    private IEnumerator AnimateGradient()
    {
        // The loop ends once hover ends, so on exit the animation stops even if the coroutine
        // handle is not cleared.
        while (isHovering)
        {
            // Update gradient offset
            gradientOffset += Time.deltaTime * gradientAnimationSpeed;

            // Ensure offset doesn't grow too large
            if (gradientOffset > 5f)
            {
                gradientOffset -= 5f;
            }

            // Update colors
            UpdateGradientColors();

            yield return null;
        }
    }

    private void UpdateGradientColors()
    {
        // Define the colors for the gradient
        Color[] colors = new Color[] { frameColor1, frameColor2, frameColor3, frameColor4, frameColor5 };

        // Apply colors to segments with gradient offset
        for (int i = 0; i < frameImages.Length; i++)
        {
            if (frameImages[i] != null)
            {
                // Calculate color index with offset - use different part of color cycle for each segment
                float adjustedIndex = (i + gradientOffset) % colors.Length;

                // Get the current color and next color for interpolation
                int currentColorIndex = Mathf.FloorToInt(adjustedIndex);
                int nextColorIndex = (currentColorIndex + 1) % colors.Length;

                // Interpolation factor between colors
                float t = adjustedIndex - currentColorIndex;

                // Interpolate between the two colors
                Color blendedColor = Color.Lerp(colors[currentColorIndex], colors[nextColorIndex], t);
                
                frameImages[i].color = blendedColor;
            }
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover is ignored while a pair is being resolved. A card entered during that time gets no
        // enlargement, and its exit still runs the reset animation.
        if (isMatched || isProcessingMatch || globalLock)
        {
            return;
        }

        isHovering = true;

        // Stop any existing hover animation
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
        }

        // Start new hover animation
        hoverCoroutine = StartCoroutine(AnimateHoverEffect(true));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovering = false;

        // Stop any existing hover animation
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
        }

        // Start reset animation
        hoverCoroutine = StartCoroutine(AnimateHoverEffect(false));
    }

    /// <summary>
    /// The random enlargement is a percentage. A value of 10 gives a scale of originalScale × 1.10.
    /// The tilt is a random sign times a random angle about Z.
    /// </summary>
    private IEnumerator AnimateHoverEffect(bool isEntering)
    {
        // Calculate random enlargement percentage
        float enlargementPercentage = isEntering ? Random.Range(minHoverEnlargement, maxHoverEnlargement) : 0f;

        // Calculate scale based on percentage (1% = 0.01 scale increase)
        Vector3 targetScale = isEntering ? originalScale * (1f + (enlargementPercentage / 100f)) : originalScale;

        // Calculate random tilt
        float tiltDirection = Random.Range(0, 2) == 0 ? -1f : 1f; // Random left or right tilt
        float tiltAmount = isEntering ? Random.Range(minHoverTiltAmount, maxHoverTiltAmount) : 0f;
        Quaternion targetRotation = isEntering
            ? Quaternion.Euler(0, 0, tiltDirection * tiltAmount)
            : originalRotation;

        float elapsed = 0f;
        Vector3 startScale = transform.localScale;
        Quaternion startRotation = transform.rotation;

        // Set colors immediately and make them visible immediately
        if (isEntering)
        {
            // Force immediate color update without animation
            UpdateGradientColors();

            // Make frame visible immediately but at lower alpha for fade-in
            for (int i = 0; i < frameImages.Length; i++)
            {
                if (frameImages[i] != null)
                {
                    Color segmentColor = frameImages[i].color;
                    // Starting the fade at 0.3 rather than 0 makes the frame show at once on
                    // entry.
                    frameImages[i].color = new Color(segmentColor.r, segmentColor.g, segmentColor.b, 0.3f);
                }
            }
        }

        // Quick fade-in effect
        float startAlpha = isEntering ? 0.3f : 1f;
        float targetAlpha = isEntering ? 1f : 0f;

        // With elapsed starting at zero, a hoverAnimationDuration of 0 skips the loop and snaps
        // straight to the final values below.
        while (elapsed < hoverAnimationDuration)
        {
            float t = elapsed / hoverAnimationDuration;

            // Smooth transition for scale and rotation
            transform.localScale = Vector3.Lerp(startScale, targetScale, t);
            transform.rotation = Quaternion.Lerp(startRotation, targetRotation, t);

            // Update frame alpha during animation for smooth fade
            float currentAlpha = Mathf.Lerp(startAlpha, targetAlpha, t);
            for (int i = 0; i < frameImages.Length; i++)
            {
                if (frameImages[i] != null)
                {
                    Color segmentColor = frameImages[i].color;
                    frameImages[i].color = new Color(segmentColor.r, segmentColor.g, segmentColor.b, currentAlpha);
                }
            }

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Ensure final values are set
        transform.localScale = targetScale;
        transform.rotation = targetRotation;

        // Set final frame visibility
        SetFrameVisibility(isEntering);
    }

    /// <summary>
    /// The checks run in a fixed order. The global lock comes first, then the rate limit, which
    /// records lastClickTime even if the card rejects the click afterwards.
    /// </summary>
    private void OnCardClicked()
    {
        if (globalLock)
        {
            return;
        }

        // Click delay protection
        if (useClickDelay)
        {
            if (Time.time - lastClickTime < clickDelay)
            {
                return;
            }
            lastClickTime = Time.time;
        }

        // Don't allow clicking if:
        // - already flipped (face-up)
        // - currently animating a flip
        // - card is matched
        // - processing a match
        // - two cards already selected
        if (isFlipped || isFlipping || isMatched || isProcessingMatch ||
            (firstFlipped != null && secondFlipped != null))
        {
            return;
        }

        // If we're the second card being flipped, lock all other interactions
        if (firstFlipped != null || isFirstCardClicked)
        {
            globalLock = true;
        }
        isFirstCardClicked = true;

        // Notify that we're flipping
        OnCardFlipped?.Invoke(cardID);

        StartCoroutine(FlipCard());
    }

    /// <summary>
    /// The flip squeezes the X scale to 0, swaps the sprite while the card is edge-on, then grows X
    /// back. The Y and Z scale are kept from the start.
    /// </summary>
    private IEnumerator FlipCard()
    {
        isFlipping = true;

        // Flip animation - first half (closing the card)
        float elapsed = 0f;
        Vector3 cardScale = transform.localScale;
        Vector3 startScale = cardScale;
        Vector3 targetScale = new Vector3(0f, startScale.y, startScale.z);

        while (elapsed < flipDuration / 2)
        {
            float t = elapsed / (flipDuration / 2);
            float curveValue = flipCurve.Evaluate(t);

            transform.localScale = Vector3.Lerp(startScale, targetScale, curveValue);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Change sprite at halfway point
        cardImage.sprite = backSprite;
        isFlipped = true;

        // Flip animation - second half (opening the card)
        elapsed = 0f;
        startScale = transform.localScale;
        targetScale = new Vector3(cardScale.x, startScale.y, startScale.z);

        while (elapsed < flipDuration / 2)
        {
            float t = elapsed / (flipDuration / 2);
            float curveValue = flipCurve.Evaluate(t);

            transform.localScale = Vector3.Lerp(startScale, targetScale, curveValue);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Reset scale to ensure proper size
        transform.localScale = cardScale;

        isFlipping = false;

        // Handle matching logic
        CheckForMatch();
    }

    /// <summary>
    /// This runs only after the flip ends. The first finished card becomes firstFlipped, and the
    /// second starts resolving the pair.
    /// </summary>
    private void CheckForMatch()
    {
        // First card flipped
        if (firstFlipped == null)
        {
            firstFlipped = this;
            return;
        }

        // Second card flipped
        if (secondFlipped == null)
        {
            secondFlipped = this;

            // Set the processing flag
            isProcessingMatch = true;

            // Check if IDs match
            if (firstFlipped.cardID == cardID)
            {
                // Handle match (will reset static variables afterwards)
                StartCoroutine(HandleMatch());
            }
            else
            {
                // Handle mismatch (will reset static variables afterwards)
                StartCoroutine(HandleMismatch());
            }
        }
    }

    /// <summary>
    /// This runs on the second card and drives both cards. The statics are reset only after the
    /// fade wait, so no new pair can start mid-fade.
    /// </summary>
    private IEnumerator HandleMatch()
    {
        // Wait a short time before processing
        yield return new WaitForSeconds(0.5f);

        // Mark both cards as matched
        firstFlipped.isMatched = true;
        isMatched = true;

        // Mark both cards as having been flipped before
        firstFlipped.hasBeenFlippedBefore = true;
        hasBeenFlippedBefore = true;

        // Make the cards disappear
        StartCoroutine(FadeOut());
        StartCoroutine(firstFlipped.FadeOut());

        // Notify that cards have been matched
        OnCardsMatched?.Invoke(cardID);

        // Wait for the fade animation to complete
        yield return new WaitForSeconds(0.5f);

        // Reset static variables to allow for new comparisons
        firstFlipped = null;
        secondFlipped = null;
        isProcessingMatch = false;
        globalLock = false;
        isFirstCardClicked = false;
    }

    private IEnumerator HandleMismatch()
    {
        // Fire mismatch event before flipping back
        if (firstFlipped.hasBeenFlippedBefore || hasBeenFlippedBefore)
        {
            OnMismatch?.Invoke(firstFlipped.cardID, cardID);
        }

        // Wait before flipping back
        yield return new WaitForSeconds(1f);

        // Mark both cards as having been flipped for future mismatch animations
        firstFlipped.hasBeenFlippedBefore = true;
        hasBeenFlippedBefore = true;

        // Flip both cards back
        StartCoroutine(FlipCardBack());
        StartCoroutine(firstFlipped.FlipCardBack());

        // Wait for the flip back animation to complete
        yield return new WaitForSeconds(flipDuration + 0.1f);

        // Reset static variables to allow for new comparisons
        firstFlipped = null;
        secondFlipped = null;
        isProcessingMatch = false;
        globalLock = false;
        isFirstCardClicked = false;
    }

    private IEnumerator FlipCardBack()
    {
        isFlipping = true;

        // Flip animation - first half
        float elapsed = 0f;
        Vector3 cardScale = transform.localScale;
        Vector3 startScale = cardScale;
        Vector3 targetScale = new Vector3(0f, startScale.y, startScale.z);

        while (elapsed < flipDuration / 2)
        {
            float t = elapsed / (flipDuration / 2);
            float curveValue = flipCurve.Evaluate(t);

            transform.localScale = Vector3.Lerp(startScale, targetScale, curveValue);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Change sprite back to front at halfway point
        cardImage.sprite = frontSprite;
        isFlipped = false;

        // Flip animation - second half
        elapsed = 0f;
        startScale = transform.localScale;
        targetScale = new Vector3(cardScale.x, startScale.y, startScale.z);

        while (elapsed < flipDuration / 2)
        {
            float t = elapsed / (flipDuration / 2);
            float curveValue = flipCurve.Evaluate(t);

            transform.localScale = Vector3.Lerp(startScale, targetScale, curveValue);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Reset scale to ensure proper size
        transform.localScale = cardScale;

        isFlipping = false;
    }

    /// <summary>
    /// The fade only changes alpha. The card keeps its place in the grid, so the layout does not
    /// shift, and after the fade it is made non-interactable.
    /// </summary>
    private IEnumerator FadeOut()
    {
        float elapsed = 0f;
        float fadeDuration = 0.5f;

        // Get the image component
        Color startColor = cardImage.color;
        Color targetColor = new Color(startColor.r, startColor.g, startColor.b, 0f);

        while (elapsed < fadeDuration)
        {
            cardImage.color = Color.Lerp(startColor, targetColor, elapsed / fadeDuration);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Set to completely transparent at the end
        cardImage.color = targetColor;

        // Disable the button so it can't be clicked anymore
        cardButton.interactable = false;
    }

    /// <summary>
    /// Destroying any card clears the global lock, the pair in progress and the click timer, even
    /// when that card was not part of the current pair.
    /// </summary>
    private void OnDestroy()
    {
        // Clean up static references if this card is destroyed
        if (firstFlipped == this)
        {
            firstFlipped = null;
        }
        if (secondFlipped == this)
        {
            secondFlipped = null;
        }

        // Reset static variables
        lastClickTime = 0;
        globalLock = false;
        isProcessingMatch = false;
        isFirstCardClicked = false;
    }

    // Adjust click delay through UI or code
    public static void SetClickDelay(float delay)
    {
        // The delay is clamped to at least 0.05 s. A value of 0 or a negative input becomes 0.05.
        clickDelay = Mathf.Max(0.05f, delay); // Minimum safety delay
    }

    // Toggle click delay protection
    public static void ToggleClickDelay(bool enabled)
    {
        useClickDelay = enabled;
    }
}
