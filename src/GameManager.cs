using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Runs one level of the matching game: counts pairs, drives the countdown, applies streak rewards
/// and penalties, and ends the round exactly once through WinGame or LoseGame.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Game Settings")]
    [Tooltip("All card flippers in the scene (will be auto-populated if empty)")]
    public List<Flipper> allCards = new List<Flipper>();
    
    [Header("UI Panels")]
    [Tooltip("The panel to show when the player wins")]
    public GameObject winPanel;
    
    [Tooltip("The panel to show when the player loses")]
    public GameObject losePanel;

    [Header("Audio")]
    [Tooltip("Sound to play when the player wins")]
    public AudioClip winSound;
    
    [Tooltip("Sound to play when the player loses")]
    public AudioClip loseSound;
    
    [Tooltip("Warning sound to play when timer is low")]
    public AudioClip timerWarningSound;

    [Tooltip("Sound to play when cards match")]
    public AudioClip matchSound;
    
    [Tooltip("Sound to play when cards don't match")]
    public AudioClip mismatchSound;

    [Header("Timer Settings")]
    [Tooltip("Starting time in seconds")]
    public float startingTime = 60f;
    
    [Tooltip("Threshold in seconds when timer turns red and warning sound plays")]
    public float timerWarningThreshold = 10f;
    
    [Tooltip("Text component to display the timer")]
    public TextMeshProUGUI timerText;
    
    [Tooltip("Duration of the time change feedback animation")]
    public float feedbackDuration = 1.5f;

    [Header("Match Limit Settings")]
    [Tooltip("Maximum number of attempts allowed")]
    public int maxAttempts = 15;

    [Header("Penalty Settings")]
    [Tooltip("Initial time penalty for wrong match (seconds)")]
    public float initialTimePenalty = 2f;
    
    [Tooltip("Increment to add to penalty for consecutive wrong matches of the same card")]
    public float penaltyIncrement = 1f;

    [Header("Reward Settings")]
    [Tooltip("Initial time reward for correct match (seconds)")]
    public float initialTimeReward = 3f;
    
    [Tooltip("Increment to add to reward for consecutive correct matches")]
    public float rewardIncrement = 1f;

    [Header("Time Feedback")]
    [Tooltip("Prefab for the time change feedback text")]
    public GameObject timeChangePrefab;
    
    [Tooltip("Parent transform for the time change feedback")]
    public Transform timeChangeFeedbackParent;
    
    [Tooltip("Text component to display remaining attempts")]
    public TextMeshProUGUI attemptsText;

    private int totalPairs;
    private int matchedPairs;
    private AudioSource audioSource;
    private float currentTime;
    private int remainingAttempts;
    private float currentReward;
    private bool gameOver = false;
    private bool isTimerWarning = false;
    private int consecutiveMatches = 0;
    private int consecutiveMismatches = 0;
    private HashSet<int> flippedCardIDs = new HashSet<int>();

    [Header("Gallery Integration")]
    [Tooltip("Reference to the GalleryManager to unlock images")]
    public GalleryManager galleryManager;

    [Tooltip("ID of the level, used to unlock the corresponding gallery image")]
    public int levelId;

    void Awake()
    {
        // Get or create AudioSource
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // Hide panels at the start
        if (winPanel != null)
        {
            winPanel.SetActive(false);
        }
        if (losePanel != null)
        {
            losePanel.SetActive(false);
        }
        
        // If allCards wasn't populated in the inspector, find all Flipper components
        if (allCards.Count == 0)
        {
            // Cards are gathered only when the inspector list is empty, so a partly filled list is
            // used as it stands and other cards in the scene are not counted.
            allCards.AddRange(FindObjectsByType<Flipper>(FindObjectsSortMode.None));
        }
        
        // Calculate total pairs
        Dictionary<int, int> cardCounts = new Dictionary<int, int>();
        foreach (Flipper card in allCards)
        {
            if (cardCounts.ContainsKey(card.cardID))
            {
                cardCounts[card.cardID]++;
            }
            else
            {
                cardCounts[card.cardID] = 1;
            }
        }
        
        // Count pairs: a card with ID having 2 instances = 1 pair
        foreach (int count in cardCounts.Values)
        {
            // Integer division drops odd cards: three cards sharing an ID count as one pair, and a
            // lone card adds nothing.
            totalPairs += count / 2; // Each pair has 2 cards
        }
        
        // Get level-specific timer modifier from SaveManager
        float timeMultiplier = SaveManager.GetFloat("TimeMultiplier", 1.0f);
        // The saved multiplier scales the inspector value in place, so with 60 seconds and a
        // multiplier of 1.5 the level starts at 90 seconds.
        startingTime = startingTime * timeMultiplier;
        
        // Initialize timer, attempts, and rewards
        currentTime = startingTime;
        remainingAttempts = maxAttempts;
        currentReward = initialTimeReward;
        consecutiveMatches = 0;
        consecutiveMismatches = 0;
        
        // Update displays
        UpdateTimerDisplay();
        UpdateAttemptsDisplay();
        
        // Ensure time feedback panel exists
        if (timeChangeFeedbackParent == null && timerText != null)
        {
            // This runs after the early UpdateTimerDisplay call, but feedback is only spawned
            // later under the timer's parent anyway.
            timeChangeFeedbackParent = timerText.transform.parent;
        }
        
        Debug.Log($"Game started with {totalPairs} pairs to match, {startingTime} seconds, and {maxAttempts} attempts");
    }

    /// <summary>
    /// Flipper events are static, so subscribing in OnEnable and unsubscribing in OnDisable keeps a
    /// disabled or destroyed manager from still receiving them.
    /// </summary>
    void OnEnable()
    {
        // Subscribe to static events
        Flipper.OnCardsMatched += OnPairMatched;
        Flipper.OnCardFlipped += OnCardFlipped;
        Flipper.OnMismatch += OnCardMismatch;
    }

    void OnDisable()
    {
        // Unsubscribe from static events
        Flipper.OnCardsMatched -= OnPairMatched;
        Flipper.OnCardFlipped -= OnCardFlipped;
        Flipper.OnMismatch -= OnCardMismatch;
    }

    void Update()
    {
        // Once the game is over the timer stops and the warning state is no longer updated.
        if (gameOver)
            return;
            
        // Update timer
        currentTime -= Time.deltaTime;
        
        // Update timer display
        UpdateTimerDisplay();
        
        // Check for timer warning condition
        if (currentTime <= timerWarningThreshold && !isTimerWarning)
        {
            // The flag makes the looping warning start only once when time first crosses the
            // threshold, not on every frame.
            isTimerWarning = true;
            
            // Play timer warning sound (looping)
            if (timerWarningSound != null)
            {
                if (GlobalAudioController.Instance != null)
                {
                    // For looping sounds, we need to handle them directly with the global volume
                    audioSource.loop = true;
                    audioSource.clip = timerWarningSound;
                    // The volume is set here once when the loop starts, so later changes to the
                    // SFX volume do not reach the playing loop.
                    audioSource.volume = GlobalAudioController.Instance.GetSFXVolume();
                    audioSource.Play();
                }
                else
                {
                    // Fallback if GlobalAudioController isn't available
                    audioSource.loop = true;
                    audioSource.clip = timerWarningSound;
                    audioSource.Play();
                }
            }
        }
        else if (currentTime > timerWarningThreshold && isTimerWarning)
        {
            // A reward can lift time back above the threshold, and this branch stops the loop
            // again in that case.
            isTimerWarning = false;
            
            // Stop timer warning sound
            if (audioSource.clip == timerWarningSound)
            {
                audioSource.Stop();
                audioSource.loop = false;
                audioSource.clip = null;
            }
        }
        
        // Check for time out
        if (currentTime <= 0)
        {
            // Clamping to zero keeps the display from showing a negative time before the lose
            // panel appears.
            currentTime = 0;
            UpdateTimerDisplay();
            LoseGame("Time's up!");
        }
    }

    private void UpdateTimerDisplay()
    {
        if (timerText != null)
        {
            int minutes = Mathf.FloorToInt(currentTime / 60);
            // For 75.4 seconds this gives 01:15; the fraction is floored, not rounded.
            int seconds = Mathf.FloorToInt(currentTime % 60);
            timerText.text = $"{minutes:00}:{seconds:00}";
            
            // Change color when time is low
            if (currentTime <= timerWarningThreshold)
            {
                timerText.color = Color.red;
            }
            else
            {
                timerText.color = Color.white;
            }
        }
    }

    private void UpdateAttemptsDisplay()
    {
        if (attemptsText != null)
        {
            // Remaining attempts at three or fewer are shown in red.
            attemptsText.text = $"Attempts: {remainingAttempts}";
            
            // Warning color for low attempts
            if (remainingAttempts <= 3)
            {
                attemptsText.color = Color.red;
            }
            else
            {
                attemptsText.color = Color.white;
            }
        }
    }

    private void OnCardFlipped(int cardID)
    {
        if (gameOver)
            return;
            
        // Add card to flipped cards set
        flippedCardIDs.Add(cardID);
    }

    /// <summary>
    /// A mismatch uses up an attempt, and from the second miss in a row it also costs time.
    /// </summary>
    private void OnCardMismatch(int cardID1, int cardID2)
    {
        if (gameOver)
            return;
        
        // Play mismatch sound
        if (mismatchSound != null)
        {
            if (GlobalAudioController.Instance != null)
            {
                GlobalAudioController.Instance.PlaySFX(mismatchSound, 1f);
            }
            else
            {
                // Fallback if GlobalAudioController isn't available
                audioSource.PlayOneShot(mismatchSound);
            }
        }
        
        // Reset consecutive matches and increment mismatches
        consecutiveMatches = 0;
        consecutiveMismatches++;
        
        // Decrease remaining attempts
        remainingAttempts--;
        UpdateAttemptsDisplay();
        
        // Check if player has run out of attempts
        if (remainingAttempts <= 0)
        {
            // The attempts check returns before any penalty, so running out of attempts never
            // shows a time feedback.
            LoseGame("Out of attempts!");
            return;
        }
        
        // Apply time penalty starting from the second miss in a row (increases with each consecutive mismatch)
        if (consecutiveMismatches > 1)
        {
            // With the defaults, misses two, three and four in a row cost 2, 3 and 4 seconds; the
            // first miss in a streak costs nothing.
            float penalty = initialTimePenalty + (penaltyIncrement * (consecutiveMismatches - 2));
            currentTime -= penalty;
            ShowTimeChangeFeedback(-penalty, false);
            Debug.Log($"Wrong match penalty: -{penalty} seconds (consecutive mismatches: {consecutiveMismatches})");
            
            // Check for time-out after applying penalty
            if (currentTime <= 0)
            {
                currentTime = 0;
                UpdateTimerDisplay();
                LoseGame("Time's up due to penalties!");
                return;
            }
            
            UpdateTimerDisplay();
        }
    }

    /// <summary>
    /// A match also uses up an attempt, so maxAttempts limits matches and misses together.
    /// </summary>
    private void OnPairMatched(int cardID)
    {
        if (gameOver)
            return;
        
        // Play match sound
        if (matchSound != null)
        {
            if (GlobalAudioController.Instance != null)
            {
                GlobalAudioController.Instance.PlaySFX(matchSound, 1f);
            }
            else
            {
                // Fallback if GlobalAudioController isn't available
                audioSource.PlayOneShot(matchSound);
            }
        }
        
        // Reset consecutive mismatches and increment matches
        consecutiveMismatches = 0;
        consecutiveMatches++;
            
        // Decrease remaining attempts
        remainingAttempts--;
        UpdateAttemptsDisplay();
            
        matchedPairs++;
        Debug.Log($"Pair matched! {matchedPairs}/{totalPairs} pairs found");
        
        // A match that uses up the last attempt loses, unless it is the final pair
        if (remainingAttempts <= 0 && matchedPairs < totalPairs)
        {
            LoseGame("Out of attempts!");
            return;
        }
        
        // Apply time reward starting from the second match in a row (increases with each consecutive match)
        if (consecutiveMatches > 1)
        {
            // Calculate reward for this match
            float reward = initialTimeReward + (rewardIncrement * (consecutiveMatches - 2));
            
            // Apply reward
            currentTime += reward;
            ShowTimeChangeFeedback(reward, true);
            Debug.Log($"Time reward: +{reward} seconds (consecutive matches: {consecutiveMatches})");
            UpdateTimerDisplay();
        }
        
        // Check win condition
        if (matchedPairs >= totalPairs)
        {
            WinGame();
        }
    }
    
    private void ShowTimeChangeFeedback(float timeChange, bool isReward)
    {
        if (timeChangePrefab == null || timerText == null)
            return;
            
        // Create the feedback object
        GameObject feedback = Instantiate(timeChangePrefab, timerText.transform.parent);
            
        // Position it right next to the timer
        RectTransform feedbackRT = feedback.GetComponent<RectTransform>();
        RectTransform timerRT = timerText.GetComponent<RectTransform>();
        // The feedback is placed 20 units to the right of the timer's width, in the timer parent's
        // space.
        feedbackRT.anchoredPosition = timerRT.anchoredPosition + new Vector2(timerRT.sizeDelta.x + 20, 0);
            
        // Set text and color based on whether it's a reward or penalty
        TextMeshProUGUI feedbackText = feedback.GetComponent<TextMeshProUGUI>();
        if (feedbackText != null)
        {
            // Penalties arrive as negative values and already carry their minus sign, so only
            // rewards get a plus prefix.
            feedbackText.text = timeChange > 0 ? $"+{timeChange:0.0}s" : $"{timeChange:0.0}s";
            feedbackText.color = isReward ? Color.green : Color.red;
                
            // Start animation coroutine
            StartCoroutine(AnimateFeedback(feedback, feedbackText));
        }
    }
    
    private IEnumerator AnimateFeedback(GameObject feedbackObj, TextMeshProUGUI feedbackText)
    {
        float elapsed = 0;
        Vector3 startPos = feedbackObj.transform.localPosition;
        Vector3 endPos = startPos + new Vector3(0, 50f, 0);
            
        while (elapsed < feedbackDuration)
        {
            // Move up
            feedbackObj.transform.localPosition = Vector3.Lerp(startPos, endPos, elapsed / feedbackDuration);
                
            // Fade out in the second half of the animation
            if (elapsed > feedbackDuration * 0.5f)
            {
                // Alpha stays at 1 for the first half, then falls linearly; at 75% of the duration
                // it is 0.5.
                float alpha = 1 - ((elapsed - feedbackDuration * 0.5f) / (feedbackDuration * 0.5f));
                feedbackText.color = new Color(feedbackText.color.r, feedbackText.color.g, feedbackText.color.b, alpha);
            }
                
            elapsed += Time.deltaTime;
            yield return null;
        }
            
        // Destroy the feedback object after animation
        Destroy(feedbackObj);
    }

    private void WinGame()
    {
        // Prevent double win handling
        if (gameOver)
        {
            return;
        }
        
        // Setting gameOver first stops every event handler and Update from acting again in this
        // round.
        gameOver = true;
        Debug.Log("Game won!");
        
        // Stop any timer warning sound
        if (audioSource.clip == timerWarningSound)
        {
            audioSource.Stop();
            // The clip is left assigned, unlike in Update, so audioSource.clip still equals the
            // warning sound after this point.
            audioSource.loop = false;
        }
        
        // Save level completion using SaveManager
        SaveManager.SetInt("Level_" + levelId + "_Completed", 1);
        // The next level is unlocked by ID plus one, and UnlockLevel saves right away.
        LevelUnlockManager.UnlockLevel(levelId + 1);
        
        // Unlock gallery image using GalleryManager
        if (galleryManager != null)
        {
            galleryManager.UnlockImage(levelId);
        }
        else
        {
            // Try to find GalleryManager if not assigned
            galleryManager = FindFirstObjectByType<GalleryManager>();
            if (galleryManager != null)
            {
                galleryManager.UnlockImage(levelId);
            }
        }
        
        // Ensure the save is persisted
        SaveManager.Save();
        
        // Show win panel with animation and play sound
        StartCoroutine(ShowWin());
    }

    // Method to unlock a gallery image when level is completed
    private void UnlockGalleryImage()
    {
        if (galleryManager != null)
        {
            // Unlock the image that corresponds to this level
            galleryManager.UnlockImage(levelId);
            
            // Ensure the save is persisted
            SaveManager.Save();
            
            Debug.Log($"Gallery image {levelId} unlocked!");
        }
        else
        {
            // Try to find GalleryManager if it wasn't assigned
            galleryManager = FindObjectOfType<GalleryManager>();
            if (galleryManager != null)
            {
                galleryManager.UnlockImage(levelId);
                SaveManager.Save();
                Debug.Log($"Gallery image {levelId} unlocked!");
            }
            else
            {
                Debug.LogWarning("GalleryManager not found! Cannot unlock image.");
            }
        }
    }

    // Utility method to check if a specific level is completed
    public bool IsLevelCompleted()
    {
        return SaveManager.GetInt("Level_" + levelId + "_Completed", 0) == 1;
    }

    // Method to restart current level
    public void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    private void LoseGame(string reason)
    {
        if (gameOver)
        {
            return;
        }
        
        gameOver = true;
        Debug.Log($"Game lost: {reason}");
        
        // Stop any timer warning sound
        if (audioSource.clip == timerWarningSound)
        {
            audioSource.Stop();
            audioSource.loop = false;
        }
        
        // Show lose panel with animation and play sound
        StartCoroutine(ShowLose());
    }

    private IEnumerator ShowWin()
    {
        // Small delay before showing win message
        yield return new WaitForSeconds(0.5f);
        
        // Play win sound
        if (winSound != null)
        {
            if (GlobalAudioController.Instance != null)
            {
                GlobalAudioController.Instance.PlaySFX(winSound, 1f);
            }
            else
            {
                // Fallback if GlobalAudioController isn't available
                audioSource.PlayOneShot(winSound);
            }
        }
        
        // Activate win panel if assigned
        if (winPanel != null)
        {
            winPanel.SetActive(true);
            
            // Try to trigger unlock animation if present on the panel
            UnlockAnimation unlockAnim = winPanel.GetComponentInChildren<UnlockAnimation>();
            if (unlockAnim != null)
            {
                unlockAnim.PlayUnlockAnimation();
            }
            
            // Update level unlock UI directly
            LevelManager lm = FindFirstObjectByType<LevelManager>();
            if (lm != null)
            {
                // LevelManager unlocks its own gallery image and level and shows its own win
                // panel, on top of what WinGame already did.
                lm.OnLevelComplete();
            }
            
            // Add simple fade-in animation to panel
            CanvasGroup canvasGroup = winPanel.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                // The alpha is set to zero before the fade starts, so the panel does not flash at
                // full opacity for a frame.
                canvasGroup.alpha = 0;
                StartCoroutine(FadeInPanel(canvasGroup));
            }
        }
    }

    private IEnumerator ShowLose()
    {
        // Small delay before showing lose message
        yield return new WaitForSeconds(0.5f);
        
        // Play lose sound
        if (loseSound != null)
        {
            if (GlobalAudioController.Instance != null)
            {
                GlobalAudioController.Instance.PlaySFX(loseSound, 1f);
            }
            else
            {
                // Fallback if GlobalAudioController isn't available
                audioSource.PlayOneShot(loseSound);
            }
        }
        
        // Activate lose panel if assigned
        if (losePanel != null)
        {
            losePanel.SetActive(true);
            
            // Add simple fade-in animation to panel
            CanvasGroup canvasGroup = losePanel.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0;
                StartCoroutine(FadeInPanel(canvasGroup));
            }
        }
    }
    
    private IEnumerator FadeInPanel(CanvasGroup canvasGroup)
    {
        float duration = 0.5f;
        float elapsed = 0f;
        
        while (elapsed < duration)
        {
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        
        // The loop stops before elapsed reaches the duration, so the last step sets full opacity.
        canvasGroup.alpha = 1f;
    }

    // Helper methods to play sounds directly (can be called from UI events)
    public void PlayMatchSound()
    {
        if (GlobalAudioController.Instance != null)
        {
            GlobalAudioController.Instance.PlaySFX(matchSound, 1f);
        }
    }
    
    public void PlayMismatchSound()
    {
        if (GlobalAudioController.Instance != null)
        {
            GlobalAudioController.Instance.PlaySFX(mismatchSound, 1f);
        }
    }
    
    public void PlayWinSound()
    {
        if (GlobalAudioController.Instance != null)
        {
            GlobalAudioController.Instance.PlaySFX(winSound, 1f);
        }
    }
    
    public void PlayLoseSound()
    {
        if (GlobalAudioController.Instance != null)
        {
            GlobalAudioController.Instance.PlaySFX(loseSound, 1f);
        }
    }
    
    public void PlayTimerWarningSound()
    {
        if (GlobalAudioController.Instance != null)
        {
            GlobalAudioController.Instance.PlaySFX(timerWarningSound, 1f);
        }
    }
}
