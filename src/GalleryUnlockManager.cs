public static class GalleryUnlockManager
{
    /// <summary>
    /// Uses GalleryImage_&lt;id&gt; keys, which GalleryManager never reads.
    /// </summary>
    public static void UnlockImage(int imageId)
    {
        SaveManager.SetInt($"GalleryImage_{imageId}", 1);
        SaveManager.Save();
    }
    
    public static bool IsImageUnlocked(int imageId)
    {
        return SaveManager.GetInt($"GalleryImage_{imageId}", 0) == 1;
    }
}
