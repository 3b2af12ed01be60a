/*
 * On Awake, gives the attached ParticleSystem a random seed and restarts it.
 */
using UnityEngine;

public class RandomParticleSeed : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        if (GetComponent<ParticleSystem>() == null) return;

        // Stopped first because randomSeed can only be changed while the system is not playing.
        GetComponent<ParticleSystem>().Stop();
        GetComponent<ParticleSystem>().randomSeed = (uint)Random.Range(0, 9999999);
        GetComponent<ParticleSystem>().Play();

    }

}
