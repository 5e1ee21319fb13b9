/*
 * Holds an audio clip with its tag, priority and compression flag.
 */
using UnityEngine;

public class ManagedAudioClip : Component
{
    public AudioClip audioClip;
    public string audioTag;
    public float priority;
    public bool compressed = true;

    public ManagedAudioClip()
    {
    }
    public ManagedAudioClip(AudioClip c, string t, int p)
    {
        audioClip = c;
        audioTag = t;
        // Non-positive priorities become 1: p = 0 gives 1, p = 5 gives 5.
        priority = ((p>0)?(p):(1));
    }
};
///EOF
