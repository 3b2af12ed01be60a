// Stand-in for UnityEngine.Audio's AudioMixerGroup (engine stand-in; a named asset, no mixing).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
