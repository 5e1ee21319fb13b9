/*
 * Starts the theme music when this object starts, unless the static m_DontPlay flag was set
 * beforehand. The first run disables fade-in, and every later run forces fade out and in. The
 * sequencer's own fade flags are saved first and put back two frames later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayThemeMusicOnStart : MonoBehaviour
{
    public static bool m_DontPlay = false;

    private static bool m_HasHitMenuFirstTime = false;

    public float m_TargetVolume = 1.0f;

    IEnumerator Start()
    {
        if (scrAudioSequencer.Instance != null && !m_DontPlay)
        {
            bool fadeOut = scrAudioSequencer.Instance.mm.fadeOutAudio;
            bool fadeIn = scrAudioSequencer.Instance.mm.fadeInAudio;

            if (m_HasHitMenuFirstTime)
            {
                scrAudioSequencer.Instance.mm.fadeOutAudio = true;
                scrAudioSequencer.Instance.mm.fadeInAudio = true;
            }
            else
            {
                scrAudioSequencer.Instance.mm.fadeInAudio = false;
            }
            scrAudioSequencer.Instance.mm.ChangeTargetVolumeOverTime(m_TargetVolume, 1.0f);
            scrAudioSequencer.Instance.PlayThemeMusic();
         
            // Waits two frames so the temporary fade flags are in place while the music change
            // begins, before the saved values are restored.
            yield return null;
            yield return null;

            scrAudioSequencer.Instance.mm.fadeOutAudio = fadeOut;
            scrAudioSequencer.Instance.mm.fadeInAudio = fadeIn;
        }

        // Runs whether or not music played, so m_DontPlay suppresses only one Start.
        m_DontPlay = false;
        m_HasHitMenuFirstTime = true;
    }
}
