using UnityEngine;

public class AsyncScreenshotHelper : MonoBehaviour {

    private static AsyncScreenshotHelper m_Instance;

    public PlayerWrapper[] m_ScreenshotPlayerData;
    public GameObject m_ScreenshotCamera;

    void Awake() {
        m_Instance = this;
    }

    private void _UpdatePlayerData() {

        if (m_ScreenshotPlayerData != null) {                

            for (int i = 0; i < m_ScreenshotPlayerData.Length; i++) {
                PlayerWrapper screenshotWrapper = m_ScreenshotPlayerData[i];
                if (AsyncReferenceHelper.m_Instance != null && AsyncReferenceHelper.m_Instance.m_PlayerData != null && AsyncReferenceHelper.m_Instance.m_PlayerData.Length > i) {
                    PlayerWrapper gameWrapper = AsyncReferenceHelper.m_Instance.m_PlayerData[i];
                    CopyPlayerWrapperDetails(gameWrapper, screenshotWrapper);
                }
            }
        }
    }

    private void CopyPlayerWrapperDetails(PlayerWrapper a_SourceWrapper, PlayerWrapper a_DestinationWrapper) {

        // guards...        
        if (a_SourceWrapper == null || a_DestinationWrapper == null) {
            return;
        }

        // [0] is simple, [1] is detailed
        bool currentTurnStatus = a_SourceWrapper.m_CurrentPlayersTurnGameObjects[0].activeInHierarchy;
        foreach (GameObject item in a_DestinationWrapper.m_CurrentPlayersTurnGameObjects) {
            if (item != null) {
                item.SetActive(currentTurnStatus);
            }
        }

        // simply copy positions
        a_DestinationWrapper.m_SimpleViewParent.transform.localPosition = a_SourceWrapper.m_SimpleViewParent.transform.localPosition;
        a_DestinationWrapper.m_DetailedViewParent.transform.localPosition = a_SourceWrapper.m_DetailedViewParent.transform.localPosition;
        a_DestinationWrapper.m_SimpleViewParent.SetActive(a_SourceWrapper.m_SimpleViewParent.activeInHierarchy);

        // lets try copying the text - that we linked up in editor...arg dis is gonna be ugly.
        // taking the easy route now - just copying display text, but leaving the i18n thing still there
        // so we're localisable, just simple copy text across...:
        // simple player view...
        a_DestinationWrapper.m_SimplePlayerNameLabel.text = a_SourceWrapper.m_SimplePlayerNameLabel.text;
        a_DestinationWrapper.m_SimplePlayerRankLabel.text = a_SourceWrapper.m_SimplePlayerRankLabel.text;

        // detailed player view...
        a_DestinationWrapper.m_DetailedPlayerNameLabel.text = a_SourceWrapper.m_DetailedPlayerNameLabel.text;        
        a_DestinationWrapper.m_DetailedPlayerKnightsLabel.text = a_SourceWrapper.m_DetailedPlayerKnightsLabel.text;
        a_DestinationWrapper.m_DetailedPlayerCatapultsLabel.text = a_SourceWrapper.m_DetailedPlayerCatapultsLabel.text;
        a_DestinationWrapper.m_DetailedPlayerEyeInTheSkyLabel.text = a_SourceWrapper.m_DetailedPlayerEyeInTheSkyLabel.text;
        a_DestinationWrapper.m_DetailedPlayerScoreLabel.text = a_SourceWrapper.m_DetailedPlayerScoreLabel.text;
        a_DestinationWrapper.m_DetailedPlayerRankLabel.text = a_SourceWrapper.m_DetailedPlayerRankLabel.text;
        a_DestinationWrapper.m_DetailedPlayerGCRankingLabel.text = a_SourceWrapper.m_DetailedPlayerGCRankingLabel.text;
    }

    // the below funcs exist so we when request screenshots, we also update the gui's, and make sure the screenshot cameras are turned on/off.
    public static void UpdatePlayerData()
    {
        if (m_Instance != null) {
            m_Instance._UpdatePlayerData();
        }
    }

    public static void EnableScreenshotCamera() {
        if (m_Instance != null && m_Instance.m_ScreenshotCamera != null) {
            m_Instance.m_ScreenshotCamera.SetActive(true);
        }
    }

    public static void DisableScreenshotCamera() {
        if (m_Instance != null && m_Instance.m_ScreenshotCamera != null) {
            m_Instance.m_ScreenshotCamera.SetActive(false);
        }
    }

}
