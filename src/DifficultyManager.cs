/*
 * Turns a slider position into one of three difficulty levels. It shows that level's label and
 * colour, and stores the level and its time multiplier through SaveManager. Start puts the saved
 * level into the slider before adding the listener, so that assignment does not reach
 * OnDifficultyChanged, and then applies the level directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DifficultyManager : MonoBehaviour
{
    [SerializeField] private Slider difficultySlider;
    [SerializeField] private TextMeshProUGUI difficultyText;
    
    /// <summary>
    /// Indexed by level, 0 to 2. The array's length sets the clamp ceiling in ApplyDifficulty and
    /// GetTimeMultiplier.
    /// </summary>
    [SerializeField] private float[] timeMultipliers = new float[] { 1.5f, 1.0f, 0.75f }; // Easy, Normal, Hard
    [SerializeField] private Color[] difficultyColors = new Color[] { Color.green, Color.white, Color.red }; // Easy, Normal, Hard
    private readonly string[] difficultyLabels = new string[] { "Easy", "Normal", "Hard" };

    void Start()
    {
        // Load the saved difficulty value
        if (difficultySlider != null)
        {
            int savedDifficulty = SaveManager.GetInt("DifficultyLevel", 1); // Default to Normal (1)
            difficultySlider.value = savedDifficulty;
            ApplyDifficulty(savedDifficulty);

            // Set listener for when the slider moves
            difficultySlider.onValueChanged.AddListener(OnDifficultyChanged);
        }
    }

    void OnDestroy()
    {
        // Remove the listener when destroyed, as Start adds it only once
        if (difficultySlider != null)
        {
            difficultySlider.onValueChanged.RemoveListener(OnDifficultyChanged);
        }
    }

    private void OnDifficultyChanged(float value)
    {
        // Rounds the slider value to a level. For example, 1.6 becomes level 2, which is Hard with
        // a multiplier of 0.75 under the defaults.
        ApplyDifficulty(Mathf.RoundToInt(value));
    }

    private void ApplyDifficulty(int difficultyLevel)
    {
        // Clamps saved or slider values that are out of range. With three entries, 5 becomes 2 and
        // -1 becomes 0.
        difficultyLevel = Mathf.Clamp(difficultyLevel, 0, timeMultipliers.Length - 1);
        float timeMultiplier = timeMultipliers[difficultyLevel];

        // Update text
        if (difficultyText != null)
        {
            difficultyText.text = difficultyLabels[difficultyLevel];
            difficultyText.color = difficultyColors[difficultyLevel];
        }

        // Save settings
        SaveManager.SetInt("DifficultyLevel", difficultyLevel);
        SaveManager.SetFloat("TimeMultiplier", timeMultiplier);
        SaveManager.Save();
    }

    /// <summary>
    /// Reads the saved level rather than the slider, so it returns a multiplier even when no slider
    /// is assigned.
    /// </summary>
    public float GetTimeMultiplier()
    {
        // Retrieve the difficulty from SaveManager
        int difficultyLevel = SaveManager.GetInt("DifficultyLevel", 1);
        difficultyLevel = Mathf.Clamp(difficultyLevel, 0, timeMultipliers.Length - 1);
        return timeMultipliers[difficultyLevel];
    }
}
