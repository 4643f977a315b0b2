/*
 * Stores per-level unlock flags through SaveManager, one key per level, and treats level 1 as
 * unlocked whether or not its key exists.
 */
using UnityEngine;

public static class LevelUnlockManager
{
    private const string LEVEL_UNLOCK_KEY = "LevelUnlocked_";
    
    public static void UnlockLevel(int levelId)
    {
        SaveManager.SetInt(LEVEL_UNLOCK_KEY + levelId, 1);
        SaveManager.Save();
    }
    
    public static bool IsLevelUnlocked(int levelId)
    {
        // Level 1 is always unlocked
        if (levelId == 1) return true;
        
        return SaveManager.GetInt(LEVEL_UNLOCK_KEY + levelId, 0) == 1;
    }
    
    public static void ResetAllLevels()
    {
        // Clears keys for levels 1 to 49, so any flag stored for a higher level survives the
        // reset.
        for (int i = 1; i <= 49; i++)
        {
            SaveManager.DeleteKey(LEVEL_UNLOCK_KEY + i);
        }
        
        // Unlock level 1 by default after reset
        UnlockLevel(1);
    }
}
