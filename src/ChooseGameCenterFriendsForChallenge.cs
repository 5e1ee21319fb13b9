/*
 * Builds a scrollable list of Game Center friends to challenge on a leaderboard. Each request
 * first destroys the previously cloned rows. It then looks up every friend's score for that
 * leaderboard and clones one row per friend from a template under the grid. A final row for the
 * local player carries the passed-in score, and then the grid and scroll panel are re-laid out.
 * With no friend data, a placeholder is shown instead of rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseGameCenterFriendsForChallenge : MonoBehaviour 
{	
	public GameObject m_Root;	
	public GameObject m_NoFriendsToChallengeParent;
	public UIDraggablePanel m_ScrollPanel;
	public UIGrid m_Grid;
	public SingleFriendChallenge m_SingleFriendToClone;

	private string m_LeaderboardID;
	private long m_MyScore = 0;
	private List<SingleFriendChallenge> m_ClonedFriends = new List<SingleFriendChallenge>();
	
	private void Awake()
	{
		// The panel starts hidden until a list is requested.
		m_Root.SetActive(false);
	}

	public void ShowFriendsToChallengeForLeaderboardID(string a_LeaderboardID, long a_MyScore)
	{
		// Clearing first keeps repeated requests from stacking duplicate rows.
		DeleteAllClonedFriends();		

		m_LeaderboardID = a_LeaderboardID;
		m_MyScore = a_MyScore;
		m_Root.SetActive(true);
		
		List<GameCenterPlayer> friendsToChallenge = GameCenterAsyncGameManager.GetAllGameCenterFriendsData();
		
		if (friendsToChallenge == null || friendsToChallenge.Count == 0)
		{
			m_NoFriendsToChallengeParent.SetActive(true);		
		}
		else
		{
			m_NoFriendsToChallengeParent.SetActive(false);
			// Keyed by player, so the same player object appearing twice yields a single row
			// holding the later lookup's score.
			Dictionary<GameCenterPlayer, GameCenterScore> friendsData = new Dictionary<GameCenterPlayer, GameCenterScore>();
			
			foreach (GameCenterPlayer player in friendsToChallenge)
			{
				GameCenterScore friendScore = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(player.playerId, a_LeaderboardID);
				friendsData[player] = friendScore;
			}
			
			foreach (KeyValuePair<GameCenterPlayer, GameCenterScore> item in friendsData)
			{
				SingleFriendChallenge newFriend = CloneFriend();
				newFriend.Initialise(item.Key, item.Value, false);
			}

			// If the local player is not in the cached data, a minimal record carrying only the ID
			// is built so their row can still be shown.
			GameCenterPlayer currentPlayer = GameCenterAsyncGameManager.GetGameCenterPlayerFromID(GameCenterBinding.playerIdentifier());
			if (currentPlayer == null)
			{
				currentPlayer = new GameCenterPlayer();
				currentPlayer.playerId = GameCenterBinding.playerIdentifier();				
			}
			
			// The local score comes from a_MyScore and is formatted with the same helper, rather
			// than fetched from the leaderboard.
			GameCenterScore gcScore = new GameCenterScore(new Dictionary<string, object>());			
			gcScore.value = a_MyScore;
			gcScore.formattedValue = HelperFunctions.FormatScore(a_MyScore);
			
			SingleFriendChallenge newFriend2 = CloneFriend();
			newFriend2.Initialise(currentPlayer, gcScore, true);
			
		}
		
		m_Grid.Reposition();
		m_Grid.repositionNow = true;
		m_ScrollPanel.ResetPosition();
	}
	
	private SingleFriendChallenge CloneFriend()
	{
		// The clone is parented under the grid with unit scale and zero position, and Reposition
		// later lays it out. It is activated explicitly, so the template itself can stay inactive.
		GameObject newFriend = Instantiate(m_SingleFriendToClone.gameObject) as GameObject;
		newFriend.transform.parent = m_Grid.transform;
		newFriend.transform.localScale = Vector3.one;
		newFriend.transform.localPosition = Vector3.zero;
		
		newFriend.SetActive(true);
		SingleFriendChallenge challengeFriend = newFriend.GetComponent<SingleFriendChallenge>();
		m_ClonedFriends.Add(challengeFriend);
		return challengeFriend;
	}
	
	private void DeleteAllClonedFriends()
	{
		foreach (SingleFriendChallenge item in m_ClonedFriends)
		{
			// Rows already destroyed elsewhere compare equal to null under Unity's object check
			// and are skipped.
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		
		m_ClonedFriends.Clear();
	}
	
	private void DoChallengeFriends()
	{
	}
	
	private void DismissChallengeFriends()
	{
		m_Root.SetActive(false);
	}
}
