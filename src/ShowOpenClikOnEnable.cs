/*
 * Requests an ad once per process, through a static flag shared by all instances. The ad is shown
 * when the object is enabled and the manager reports it ready, and hidden on disable.
 * m_ShouldShowAd gates the ready callback, so an ad that becomes ready after disabling is not
 * shown.
 */
using UnityEngine;

public class ShowOpenClikOnEnable : MonoBehaviour 
{
    public OpenClikManager.AdType m_AdType = OpenClikManager.AdType.INTERSTITIAL;

    private static bool m_HasRequestedAd = false;

    private bool m_ShouldShowAd = false;

    void Start()
    {
        if (!m_HasRequestedAd && OpenClikManager.instance != null)
        {
            m_HasRequestedAd = true;
            OpenClikManager.instance.Request(m_AdType);
        }
    }

    void OnEnable()
    {
        DoShowAd();
    }

    /// <summary>
    /// Callback passed to CallWhenAdIsReady; it shows only if the ad is ready and the object has
    /// not been disabled in the meantime.
    /// </summary>
    private void ShowAd( bool a_IsReady )
    {
        if (a_IsReady && m_ShouldShowAd)
        {
            OpenClikManager.instance.Show(m_AdType);
        }
    }

    void OnDisable()
    {
        DoHideAd();
    }

    public void DoShowAd()
    {
        m_ShouldShowAd = true;

        if (OpenClikManager.instance != null)
        {
            OpenClikManager.instance.CallWhenAdIsReady(ShowAd, 30f);
        }
    }

    public void DoHideAd()
    {
        m_ShouldShowAd = false;

        if (OpenClikManager.instance != null)
        {
            OpenClikManager.instance.Hide();
        }
    }
}
