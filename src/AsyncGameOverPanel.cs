/*
 * ShowGameOver activates the root and shows exactly one of the win and lose groups. It writes
 * "<name> won!" into every non-null label. HideGameOver deactivates only the root, so the child
 * groups keep their last state.
 */
using UnityEngine;

public class AsyncGameOverPanel : MonoBehaviour
{
    public GameObject m_Root;
    public GameObject m_WinParent;
    public GameObject m_LoseParent;

    public UILabel[] m_WinnersNameLabels;

    public void ShowGameOver( bool a_YouWon, string a_WinnersName )
    {
        m_Root.SetActive( true );
        m_WinParent.SetActive( a_YouWon );
        m_LoseParent.SetActive( !a_YouWon );

        SetWinnersNameLabels( a_WinnersName );
    }

    private void SetWinnersNameLabels( string a_WinnersName )
    {
        string winnerNameString = a_WinnersName + " won!";
        foreach( UILabel winnerLabel in m_WinnersNameLabels )
        {
            if( winnerLabel != null )
                winnerLabel.text = winnerNameString;
        }
    }

    public void HideGameOver()
    {
        m_Root.SetActive( false );
    }
}
