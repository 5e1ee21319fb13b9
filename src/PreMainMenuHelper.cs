/*
 * Static flags shared by every scene for the life of the process; PreMainMenuScript sets
 * m_PreMainMenuHasLoaded.
 */
using UnityEngine;

public class PreMainMenuHelper : MonoBehaviour
{
    public static bool m_PreMainMenuHasLoaded;

    public static bool m_UsingPreMainMenuHelper = false;

    public static bool m_IsLoadingFromPremain = false;

    public static string m_DonePreMainHelperFromScene = string.Empty;

    public static bool m_HasDonePreMainHelper = false;

    public bool m_LoadingFromPremain = false;
}
