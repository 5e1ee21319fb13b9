/*
 * Plays the assigned particle system on wake unless it plays by itself, and destroys the object
 * once the system has stopped.
 */
using UnityEngine;

public class DestroyAfterPlayingParticleSystem : MonoBehaviour
{
    public ParticleSystem m_ParticleSystem;

    void Awake ()
    {
        if(!m_ParticleSystem.playOnAwake)
        {
            m_ParticleSystem.Play();
        }
    }

    void Update ()
    {
        if(m_ParticleSystem.isStopped)
        {
            Destroy(gameObject);
        }
    }
}
