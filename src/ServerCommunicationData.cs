/*
 * Defines the plain data exchanged with the server. GameData carries a game's action, status,
 * players and serialised state, and it exposes single-letter codes for its enums. UserDetails
 * round-trips a user record through a '#'-separated cache string, and its string constructor reads
 * the fields in the order SaveToCacheString writes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum GameStatus
{
	Active,
	Complete,
	Invalid,
	WaitingForOpp,
	All,
};

// This is the request message that is sent back to the server
public class GameData
{
	public enum Action
	{
		Create, //C
		Update, //U
		Finish, //F
		Reject, //R
	}
	public Action m_Action = Action.Update;
	/// <summary>
	/// Indexes the code array by the enum's integer value, so both must keep the same order; for
	/// example, Finish (2) gives "F".
	/// </summary>
	public string ActionString { get { return m_ActionStrings[(int)m_Action]; } }
	public static class SubmitAction { public const Action New = Action.Create; }
	static string[] m_ActionStrings = { "C", "U", "F", "R" };

	public enum Status
	{
		Active, //A
		Complete //C
	}
	public Status m_GameStatus = Status.Active;
	/// <summary>
	/// The getter reports every non-Active status as "C". The setter ignores any value other than
	/// "A" or "C" and leaves the status unchanged.
	/// </summary>
	public string GameStatusString
	{
		get
		{
			if(m_GameStatus == Status.Active)
				return "A";

			return "C";
		}
		
		set
		{
			if(value == "A") //Active
			{
				m_GameStatus = Status.Active;
			}
			else if(value == "C") //Complete
			{
				m_GameStatus = Status.Complete;
			}
		}
	}

	public string m_GameID;

	public string m_Version;

	//This is the game's serialised Game object
	public string m_GameData;

	public List<GamePlayer> m_Players = new List<GamePlayer>();

	public bool m_AllowSpectators;

	/// <summary>
	/// Counts every entry in m_Players, so spectators are included as well as players.
	/// </summary>
	public int NumPlayers { get { return m_Players.Count; } }

	public class GamePlayer
	{
		public enum Role
		{
			Player, //P
			Spectator, //S
		}
		public Role m_Role;
		public string RoleString
		{
			get { return m_RoleStrings[(int)m_Role]; }
			set 
			{
				// Scans the codes for an exact match, and an unknown string such as "X" falls
				// through to Player.
				for (int i=0; i<m_RoleStrings.Length; i++)
					if (m_RoleStrings[i] == value)
					{
						m_Role = (Role)i;
						return;
					}

				m_Role = Role.Player; //Default to Player
			}
		}
		static string[] m_RoleStrings = { "P", "S" };


		public string m_UserID; //Required
		public bool m_Alert = false;
		public bool m_Active = true;
	}

	public override string ToString()
	{
		return "(GameData | ID["+m_GameID+"], Action["+m_Action+"], V["+m_Version+"], Spec["+m_AllowSpectators+"], Status["+m_GameStatus+"], NumPlayers["+NumPlayers+"], GameData["+m_GameData+"])";
	}
}

public class UserDetails
{
	private const char SPLIT_CHAR = '#';
	public string m_UserID;
	public string m_ScreenName;
	public string m_Password;
	public string m_Email;
	public string m_DeviceID;

	public UserDetails() {}

	/// <summary>
	/// Null, empty or wrongly-sized input only logs a warning and leaves every field null. Empty
	/// fields still count, so "a##c#d#e" loads with an empty screen name, but a '#' inside any
	/// field gives more than five parts and rejects the whole load.
	/// </summary>
	public UserDetails(string a_CacheLoadString)
	{
		try
		{
			if(!string.IsNullOrEmpty(a_CacheLoadString))
			{
				string[] split = a_CacheLoadString.Split(SPLIT_CHAR);
				if(split.Length == 5)
				{
					this.m_UserID = split[0];
					this.m_ScreenName = split[1];
					this.m_Password = split[2];
					this.m_Email = split[3];
					this.m_DeviceID = split[4];
				}
				else
				{
					Debug.LogWarning("User Details Cache split is wrong length! length = [" + split.Length + "].");
				}
			}
			else
			{
				Debug.LogWarning("User Details cache load string is null or empty!");
			}
		}
		catch(Exception e)
		{
			Debug.LogWarning("Exception caught loading user details from cache string - [" + e.ToString() + "].");
		}
	}

	public string SaveToCacheString()
	{
		string toReturn = string.Empty;

		// Concatenating through string.Empty turns null fields into empty text, so a record with
		// every field null saves as "####".
		toReturn += m_UserID + string.Empty + SPLIT_CHAR;
		toReturn += m_ScreenName + string.Empty + SPLIT_CHAR;
		toReturn += m_Password + string.Empty + SPLIT_CHAR;
		toReturn += m_Email + string.Empty + SPLIT_CHAR;
		toReturn += m_DeviceID;

		return toReturn;
	}

	public override string ToString()
	{
		// Shows the password only as "****" when it is set, so logged output never contains it.
		return "(UserDetails - ID[" + m_UserID + "], SN[" + m_ScreenName + "], PW[" + (string.IsNullOrEmpty(m_Password) ? string.Empty : "****") + "], Email[" + m_Email + "], DevID[" + m_DeviceID + "])";
	}
}
