/*
 * Sets PreMainMenuHelper.m_PreMainMenuHasLoaded when this object wakes; nothing here clears it.
 */
using UnityEngine;

public class PreMainMenuScript : MonoBehaviour
{
    void Awake()
    {
        PreMainMenuHelper.m_PreMainMenuHasLoaded = true;
    }

}
