/*
 * Plays this object's AudioSource at Awake only when SoundManager.ins.GetSound is false. Otherwise
 * Awake does not start it.
 */
using UnityEngine;

public class CheckSoundManagerVolume : MonoBehaviour
{
    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (!SoundManager.ins.GetSound)
        {
            Debug.Log("mute");
            audioSource.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
