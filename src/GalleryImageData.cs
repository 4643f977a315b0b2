using UnityEngine;

/// <summary>
/// One gallery picture, with a version for each gender preference
/// </summary>
[System.Serializable]
public class GalleryImageData
{
    public int imageId;
    public bool unlockedByDefault;
    public Sprite maleImage;
    public Sprite femaleImage;

    // Save keys
    private const string GENDER_PREFERENCE_KEY = "GenderPreference";

    /// <summary>
    /// Returns the version that matches the saved gender preference
    /// </summary>
    public Sprite GetPreferredImage()
    {
        // Any stored value other than "male", including the "female" default, selects femaleImage.
        string gender = SaveManager.GetString(GENDER_PREFERENCE_KEY, "female");
        return gender == "male" ? maleImage : femaleImage;
    }
}
