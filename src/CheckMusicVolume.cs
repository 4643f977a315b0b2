/*
 * Applies the saved MusicVolume value, default 1, to this object's AudioSource on enable and again
 * on Start.
 */
using UnityEngine;

public class CheckMusicVolume : MonoBehaviour
{
    void Start()
    {
        GetComponent<AudioSource>().volume = SaveManager.GetFloat("MusicVolume", 1.0f);
    }

    void OnEnable()
    {
        // Apply settings when scene loads
        GetComponent<AudioSource>().volume = SaveManager.GetFloat("MusicVolume", 1.0f);
    }
}
