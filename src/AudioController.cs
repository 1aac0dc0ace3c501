using UnityEngine;

/// <summary>
/// The game's sounds, one AudioSource a sound; the static calls play on the scene's instance.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    private AudioSource reelAudio, fishAudio, sadAudio, joyAudio, swipeAudio;

    void Awake()
    {
        instance = this;
        reelAudio = gameObject.AddComponent<AudioSource>();
        reelAudio.loop = true;
        fishAudio = gameObject.AddComponent<AudioSource>();
        sadAudio = gameObject.AddComponent<AudioSource>();
        joyAudio = gameObject.AddComponent<AudioSource>();
        swipeAudio = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Called every frame while reeling: the loop starts once and then only its pitch follows.
    /// </summary>
    public static void PlayReelAudio(float pitch)
    {
        if (!instance.reelAudio.isPlaying)
        {
            instance.reelAudio.Play();
        }
        instance.reelAudio.pitch = pitch;
    }

    public static void StopReelAudio()
    {
        instance.reelAudio.Stop();
    }

    public static void PlayFishAudio()
    {
        instance.fishAudio.Play();
    }

    public static void PlaySadAudio()
    {
        instance.sadAudio.Play();
    }

    public static void PlayJoyAudio()
    {
        instance.joyAudio.Play();
    }

    public static void PlaySwipeAudio()
    {
        instance.swipeAudio.Play();
    }

    public static void StopAllAudios()
    {
        instance.reelAudio.Stop();
        instance.fishAudio.Stop();
        instance.sadAudio.Stop();
        instance.joyAudio.Stop();
        instance.swipeAudio.Stop();
    }
}
