/*
 * Plays the end-of-game intro tweens through a static entry point that targets the most recently
 * awakened instance. The tweens are disabled at Awake and started on request. The completion
 * callback runs immediately when there is nothing to play.
 */
using UnityEngine;

public class EndGameScreenIntro : MonoBehaviour
{
    private static EndGameScreenIntro m_Instance;

    public UITweener[] m_EndGameTweens;
    public bool m_PlayTweensDebug = false;

    private bool m_EndGameTweensFinished = false;

    public void Awake()
    {
        m_Instance = this;
        HelperFunctions.DisableTweens(m_EndGameTweens);
    }

    private void PlayEndGameTweensPrivate(System.Action completeCallback)
    {
        if (m_EndGameTweensFinished)
        {
            if (completeCallback != null)
                completeCallback();
        }
        else
        {
            // With no tweens configured the callback still runs, so a chain waiting on completion
            // is not left stalled.
            if (m_EndGameTweens != null && m_EndGameTweens.Length > 0)
            {
                HelperFunctions.PlayAllTweens(m_EndGameTweens, completeCallback);
            }
            else
                if (completeCallback != null)
                    completeCallback();
        }
    }

    public static void PlayEndGameTweens(System.Action completeCallback)
    {
        // If no instance has awakened, nothing plays and the callback is never invoked.
        if (m_Instance != null)
        {
            m_Instance.PlayEndGameTweensPrivate(completeCallback);
        }
    }

    private void Update()
    {
        if (m_PlayTweensDebug)
        {
            // The inspector flag clears itself, so ticking it replays the tweens once.
            m_PlayTweensDebug = false;
            PlayEndGameTweensPrivate(null);
        }
    }
}
