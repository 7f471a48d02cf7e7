/*
 * Keeps a single audio object across scene loads. The first instance claims Instance, survives
 * loads and starts looping music, and any later copy destroys itself. Sound effects play as
 * overlapping one-shots.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [Header("Audio Sources")]
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;
    [SerializeField] private AudioClip music;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            PlayMusic(music);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlaySFX(AudioClip clip, float volume = 1f)
    {
        if (clip != null && sfxSource != null)
        {
            sfxSource.PlayOneShot(clip, volume);
        }
    }

    public void SetMasterVolume(float volume)
    {
        // AudioListener.volume is global, so this scales all audio, and input is held to 0..1,
        // e.g. 1.5 becomes 1.
        AudioListener.volume = Mathf.Clamp01(volume); 
    }

    public void PlayMusic(AudioClip musicClip)
    {
        if (musicSource == null || musicClip == null) return;
        
        musicSource.clip = musicClip;
        musicSource.loop = true;
        musicSource.Play();
    }
}
