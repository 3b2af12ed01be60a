using UnityEngine;

/// <summary>
/// The zoony's own voice: the level plays its select and can't-move sounds here.
/// </summary>
public class ZoonyAudioSourceManager : MonoBehaviour
{
    public AudioSource zoonyAudioSource;

    void Awake()
    {
        zoonyAudioSource = GetComponent<AudioSource>();
    }
}
