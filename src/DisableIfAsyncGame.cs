/*
 * Each time it is enabled, hides its object when async game data exists and shows it otherwise;
 * m_DoReverse swaps the two.
 */
using UnityEngine;

public class DisableIfAsyncGame : MonoBehaviour
{
    public bool m_DoReverse = false;

    void OnEnable ()
    {
        if(GameLevelAsyncManager.m_AsyncGameData != null)
        {
            gameObject.SetActive(m_DoReverse);
        }
        else
        {
            gameObject.SetActive(!m_DoReverse);
        }
    }
}
