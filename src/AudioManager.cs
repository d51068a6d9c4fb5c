/*
 * Plays the game's clips as one-shots through a single serialized AudioSource. PlayClick is the
 * button sound that the views call.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private AudioSource audioSource;
    public AudioClip UI_Click;
    public AudioClip UI_Error;
    public AudioClip UI_Bonus;
    public AudioClip UI_Correct;
    public AudioClip UI_Pop;
    public AudioClip UI_GameOver;

    public void PlayOnce(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }

    public void PlayClick()
    {
        PlayOnce(UI_Click);
    }
}
