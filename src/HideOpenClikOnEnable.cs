/*
 * Hides the ad while this object is enabled and shows it again on disable, via a
 * ShowOpenClikOnEnable found in the scene when none is assigned.
 */
using UnityEngine;

public class HideOpenClikOnEnable : MonoBehaviour {

    public ShowOpenClikOnEnable m_ShowOpenClikScript;
    public ShowOpenClikOnEnable ShowOpenClikScript
    {
        get
        {
          // A failed search leaves the field null, so it searches again next time.
          if(m_ShowOpenClikScript == null)
          {
              m_ShowOpenClikScript = FindObjectOfType(typeof(ShowOpenClikOnEnable)) as ShowOpenClikOnEnable;
          }
          return m_ShowOpenClikScript;
        }
    }

    void OnEnable()
    {
        if (ShowOpenClikScript != null)
        {
            ShowOpenClikScript.DoHideAd();
        }
    }

    void OnDisable()
    {
        if (ShowOpenClikScript != null)
        {
            ShowOpenClikScript.DoShowAd();
        }
    }
}
