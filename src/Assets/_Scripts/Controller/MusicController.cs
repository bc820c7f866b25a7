/*
 * Keeps one persistent music player with a single AudioSource, so each Play call swaps its clip
 * and cuts off whatever was playing; background clips loop, while the start and death clips play
 * once.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController instance;

    public AudioSource audioSource;

    public AudioClip mainMenuBg;
    public AudioClip startSound;
    public AudioClip gameplaySound;
    public AudioClip deathSound;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayMainMenuBg()
    {
        PlaySound(mainMenuBg, true);
    }

    public void PlayStartSound()
    {
        PlaySound(startSound, false);
    }

    public void PlayGameplaySound()
    {
        PlaySound(gameplaySound, true);
    }

    public void PlayDeathSound()
    {
        PlaySound(deathSound, false);
    }

    void PlaySound(AudioClip clip, bool loop)
    {
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.Play();
    }

    public void StopAllSounds()
    {
        audioSource.Stop();
    }

    /// <summary>
    /// Pause and UnPause keep the clip's position, unlike StopAllSounds, so playback resumes where
    /// the ad interrupted it.
    /// </summary>
    public void StopOrPlaySoundWhenAdsShow(bool pause)
    {
        if (pause)
            audioSource.Pause();
        else
            audioSource.UnPause();
    }
}
