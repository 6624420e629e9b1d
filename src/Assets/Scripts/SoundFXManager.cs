/*
 * Plays one-off sound clips through short-lived clones of a template AudioSource, reached through
 * the static instance set by the first object to wake.
 */
using UnityEngine;

public class SoundFXManager : MonoBehaviour
{
    public static SoundFXManager instance;

    [SerializeField] private AudioSource soundFXObject;

    private void Awake()
    {
        if (instance == null) { instance = this; }
    }

    public void PlaySoundFXClip(AudioClip audioclip, Transform spawn, float volume)
    {
        AudioSource soundEffect = Instantiate(soundFXObject, spawn.position, Quaternion.identity);

        soundEffect.clip = audioclip;
        soundEffect.volume = volume;
        soundEffect.Play();
        float clip = soundEffect.clip.length;
        // The clone is destroyed once the clip's length has passed.
        Destroy(soundEffect.gameObject, clip);
    }
}
