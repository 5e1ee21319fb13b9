/*
 * On Start, when shared async game data exists and is flagged as viewing Eye In The Sky, this
 * swaps the two object groups and turns off tower selection; otherwise Start changes nothing.
 * OnReturnToAsyncGame goes back to a hotseat game or loads the async game.
 */
using UnityEngine;

public class AsyncMultiplayerViewOnlyZone : MonoBehaviour
{
    public GameObject[] m_GameObjectsToEnable;
    public GameObject[] m_GameObjectsToDisable;

    void Start()
    {
        if( GameLevelAsyncManager.m_AsyncGameData != null && GameLevelAsyncManager.m_AsyncGameData.m_IsViewingEyeInTheSky )
        {
            foreach( GameObject gameObject in m_GameObjectsToEnable )
                gameObject.SetActive( true );

            foreach( GameObject gameObject in m_GameObjectsToDisable )
                gameObject.SetActive( false );

            UInGUI.SetCanSelectTower( false );
        }
    }

    void OnReturnToAsyncGame()
    {
        if( GameLevelAsyncManager.m_AsyncGameData.m_GameIsHotseat )
            GameLevelAsyncManager.ReturnToHotseatAsyncGame();
        else
            GameLevelAsyncManager.LoadIntoAsyncGame( false );
    }
}
