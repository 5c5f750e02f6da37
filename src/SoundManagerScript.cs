/*
 * Creates one AudioSource per clip on this object at Start and exposes each through a static
 * field, so other scripts can play sounds without holding a reference. None of them plays on awake
 * or loops, and all use full volume.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
    public AudioClip buttonAudioClip, tapAudioClip, circleAudioClip, gameOverAudioClip, cubeAudioClip, pauseAudioClip, missedAudioClip, cubeHitAudioClip;
    public static AudioSource buttonAudioSource, tapAudioSource, circleAudioSource, gameOverAudioSource, cubeAudioSource, pauseAudioSource, missedAudioSource, cubeHitAudioSource;

    /// <summary>
    /// Each call adds a separate AudioSource component, so the sounds can overlap instead of
    /// cutting each other off.
    /// </summary>
    AudioSource AddAudio(AudioClip clip, bool playOnAwake, bool loop, float volume)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.playOnAwake = playOnAwake;
        newAudio.loop = loop;
        newAudio.volume = volume;
        return newAudio;
    }

    /// <summary>
    /// The static sources are assigned only here, so they can be used once this Start has run.
    /// Another instance's Start would replace them.
    /// </summary>
    void Start()
    {
        buttonAudioSource = AddAudio(buttonAudioClip, false, false, 1.0f);
        tapAudioSource = AddAudio(tapAudioClip, false, false, 1.0f);
        circleAudioSource = AddAudio(circleAudioClip, false, false, 1.0f);
        gameOverAudioSource = AddAudio(gameOverAudioClip, false, false, 1.0f);
        cubeAudioSource = AddAudio(cubeAudioClip, false, false, 1.0f);
        pauseAudioSource = AddAudio(pauseAudioClip, false, false, 1.0f);
        missedAudioSource = AddAudio(missedAudioClip, false, false, 1.0f);
        cubeHitAudioSource = AddAudio(cubeHitAudioClip, false, false, 1f);
    }
}
