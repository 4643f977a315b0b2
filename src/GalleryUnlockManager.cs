public static class GalleryUnlockManager
{
    /// <summary>
    /// Uses the Level_&lt;id&gt;_Completed keys that GalleryManager writes and reads.
    /// </summary>
    public static void UnlockImage(int imageId)
    {
        SaveManager.SetInt($"Level_{imageId}_Completed", 1);
        SaveManager.Save();
    }
    
    public static bool IsImageUnlocked(int imageId)
    {
        return SaveManager.GetInt($"Level_{imageId}_Completed", 0) == 1;
    }
}
