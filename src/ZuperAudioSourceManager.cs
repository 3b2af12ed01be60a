using UnityEngine;

/// <summary>
/// A zuper zoony's two audio sources, the first and second AudioSource on its object: zuperAudio
/// for its slide-in and power sounds, zuperZoonyAudio for the staff-raise loop that SoundManager
/// turns on and off while zoonies are highlighted for it.
/// </summary>
public class ZuperAudioSourceManager : MonoBehaviour
{
    public AudioSource zuperAudio;
    public AudioSource zuperZoonyAudio;

    void Awake()
    {
        AudioSource[] sources = GetComponents<AudioSource>();
        zuperAudio = sources[0];
        zuperZoonyAudio = sources[1];
    }

    void Start()
    {
        zuperZoonyAudio.clip = SoundManager.ins.zuperZoonyStaffRaise;
        zuperZoonyAudio.loop = true;
        if (!SoundManager.ins.GetSound)
        {
            zuperAudio.PlayOneShot(SoundManager.ins.zuperSlideIn);
        }
    }
}
