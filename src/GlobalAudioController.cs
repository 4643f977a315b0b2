using UnityEngine;

/// <summary>
/// Plays music and sound effects at the saved volumes.
/// This is a singleton that persists between scenes.
/// </summary>
public class GlobalAudioController : MonoBehaviour
{
    [Header("Audio Sources")]
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;

    // Singleton instance
    private static GlobalAudioController instance;
    public static GlobalAudioController Instance => instance;

    private void Awake()
    {
        // Singleton pattern
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Set the music volume (the caller saves it)
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        if (musicSource != null)
        {
            musicSource.volume = volume;
        }
    }

    /// <summary>
    /// Get the saved sound effects volume, 1 when none is saved
    /// </summary>
    public float GetSFXVolume()
    {
        return SaveManager.GetFloat("SFXVolume", 1.0f);
    }

    /// <summary>
    /// Play a clip once at the given scale of the sound effects volume
    /// </summary>
    public void PlaySFX(AudioClip clip, float volumeScale)
    {
        if (clip != null && sfxSource != null)
        {
            sfxSource.PlayOneShot(clip, volumeScale * GetSFXVolume());
        }
    }
}
