/*
 * Drives the end-of-game flow. On game over it records the result and, if voting is still running,
 * waits for VoteTaker to finish. It then plays victory or defeat music and schedules quieter menu
 * music for after that clip. Next it plays the end-game intro tweens, and when they finish it
 * shows the victory or failure items and enables the finish button. Clicking finish opens either
 * the normal or the async score screen, chosen by whether async game data exists, and then hides
 * this panel.
 */
using UnityEngine;
using System.Collections;

public class GameCompletePanelManager : MonoBehaviour
{
	public GameObject m_FinishedButtonParent;
	
	public GameObject m_VictoryParent;
    public GameObject m_FailureParent;

	public ScoreScreenManager m_ScoreScreenManager;
	public AsyncScoreScreenManager m_AsyncScoreScreenManager;

    private bool m_GameWon;
	
	private void Awake()
	{
		m_FinishedButtonParent.SetActive(false);
		// The collider is toggled separately so that FinishOnClick can block repeat clicks without
		// hiding the button.
		m_FinishedButtonParent.collider.enabled = false;
		
		m_VictoryParent.SetActive(false);
        m_FailureParent.SetActive(false);
		
		GameControl.onGameOverE += OnGameOver;
	}
	
	private void OnDestroy()
	{
		GameControl.onGameOverE -= OnGameOver;
	}
	
	private void OnGameOver(bool wonGame)
    {
        // Unsubscribing at once keeps a second game-over event from rerunning the flow.
        GameControl.onGameOverE -= OnGameOver;
        m_GameWon = wonGame;

		if (VoteTaker.m_Done)
		{
			DoInitialiseGameCompletePanel();
		}
		else
		{
			// Initialisation is deferred until voting reports completion.
			VoteTaker.OnVoteComplete += DoInitialiseGameCompletePanel;
		}
    }

	private void DoInitialiseGameCompletePanel()
	{
		if (scrAudioSequencer.Instance != null)
		{
			scrAudioSequencer.Instance.mm.TargetVolume = 1f;
	        AudioClip playedClip;
			if (m_GameWon)
			{
				playedClip = scrAudioSequencer.Instance.mm.PlayVictoryMusic();
			}
			else
			{
				playedClip = scrAudioSequencer.Instance.mm.PlayDefeatMusic();
			}
	
	        if (playedClip != null)
	        {
				// Runs on PersistentScript's instance so it survives this panel being deactivated
				// in ShowScoreScreen. The delay is the clip's length, or 3 seconds when no clip
				// was returned.
				PersistentScript.m_Instance.StartCoroutine(PlayMenuMusicQuietlyDelayed(playedClip.length));
	        }
			else
			{
				PersistentScript.m_Instance.StartCoroutine(PlayMenuMusicQuietlyDelayed(3f));
			}
		}
		
		ShowGameCompletePanel();
	}

	private IEnumerator PlayMenuMusicQuietlyDelayed(float a_Delay)
	{
		if (scrAudioSequencer.Instance != null)
		{
			yield return PersistentScript.m_Instance.StartCoroutine(HelperFunctions.WaitForSecondsRealtime(a_Delay));
			// After the delay, menu music plays at a quarter of full volume.
			scrAudioSequencer.Instance.mm.TargetVolume = 0.25f;
			scrAudioSequencer.Instance.mm.PlayMenuMusic();
		}
	}

    public void ShowGameCompletePanel()
    {
        // If no EndGameScreenIntro instance exists, the callback never fires and the finish button
        // stays hidden.
        EndGameScreenIntro.PlayEndGameTweens(EndGameTweensComplete);
    }

	public void EndGameTweensComplete()
	{
		PlayTweens();
	}

    public void PlayTweens()
    {
        if (m_GameWon)
            ShowVictoryItems();
        else
            ShowFailureItems();
		
		EnableButton();
    }
	
	private void EnableButton()
	{
		m_FinishedButtonParent.SetActive(true);
		m_FinishedButtonParent.collider.enabled = true;
	}

    public void ShowVictoryItems()
    {
        m_VictoryParent.SetActive(true);
        m_FailureParent.SetActive(false);
    }

    public void ShowFailureItems()
    {
        m_FailureParent.SetActive(true);
        m_VictoryParent.SetActive(false);
    }

    private void FinishOnClick()
    {
		Debug.Log("GameCompletePanelManager :: FinishOnClick");

		m_FinishedButtonParent.collider.enabled = false;

		KamcordManager.ScoreScreenBeingDisplayed();

        ShowScoreScreen();
    }

    private void ShowScoreScreen()
    {
		Debug.Log("GameCompletePanelManager :: ShowScoreScreen");

		// Null async data selects the regular score screen; otherwise the async one is used.
		if (GameLevelAsyncManager.m_AsyncGameData == null)
		{
	        if (m_ScoreScreenManager != null)
	        {
	            m_ScoreScreenManager.ShowScoreScreen(m_GameWon);
	        }
		}
		else
		{
	        if (m_AsyncScoreScreenManager != null)
	        {
	            m_AsyncScoreScreenManager.ShowScoreScreen(m_GameWon);
	        }
		}
		
		// The panel hides itself only after handing off to a score screen.
		gameObject.SetActive(false);

		Debug.Log("GameCompletePanelManager :: ShowScoreScreenComplete");
    }
}
