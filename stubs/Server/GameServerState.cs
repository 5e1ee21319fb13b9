// Stand-in for the game's online server, protocol and state: accounts, friends, games, matchmaking, leaderboards, gifts and events in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class GameServerState
{
	public class User { public string Id, Password, ScreenName, Email, DeviceId; }
	// State: P = From asked To, A = friends, R = To rejected From, B = From blocked To.
	public class FriendLink { public string From, To; public char State; }
	public class Player { public string UserId, Role; public bool Active, Alert; }
	public class Game { public string Id, Data; public int Version; public bool Spectators, Complete; public List<Player> Players = new List<Player>(); }
	public class Score { public string UserId, Board, Seg1, Seg2, Seg3; public int Value; }
	public class Gift { public string Id, Sender, Recipient, GiftId, NativeId, Message; public char Status = 'P'; }
	public class TrackedEvent { public string UserId, EventId, Data, Flags; }

	public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
	public readonly List<FriendLink> Friends = new List<FriendLink>();
	public readonly Dictionary<string, Game> Games = new Dictionary<string, Game>();
	public readonly List<Score> Scores = new List<Score>();
	public readonly Dictionary<string, Gift> Gifts = new Dictionary<string, Gift>();
	public readonly List<TrackedEvent> Events = new List<TrackedEvent>();
	readonly Dictionary<string, List<string>> m_Matchmaking = new Dictionary<string, List<string>>();
	int m_NextGameId = 1;
	int m_NextGiftId = 1;

	class ServerError : Exception
	{
		public string Code;
		public ServerError(string a_Code, string a_Message) : base(a_Message) { Code = a_Code; }
	}

	// The request's fields after the header: H|user|password|device|WEB|1.0|FB|0.1|SC|session|CODE|body...
	class Request
	{
		public string UserId, Password, DeviceId, Code;
		public int BodyCount;
		string[] m_Fields;
		int m_Next = 11;

		public Request(string[] a_Fields)
		{
			m_Fields = a_Fields;
			UserId = a_Fields[1];
			Password = a_Fields[2];
			DeviceId = a_Fields[3];
			Code = a_Fields[10];
			BodyCount = a_Fields.Length - 12;
		}

		public string Next() { return m_Next < m_Fields.Length ? m_Fields[m_Next++] : string.Empty; }
		public int NextInt() { return int.Parse(Next()); }
		public void Line() { if (Next() != "D") throw new FormatException("line marker expected"); }
	}

	public string Handle(string a_Request)
	{
		lock (this)
		{
			string[] f = a_Request.Split('|');
			string code = f.Length > 10 && f[0] == "H" ? f[10] : f[0];
			try
			{
				if (f[0] != "H" || f.Length < 12)
				{
					throw new ServerError("100", "Not logged in or malformed header");
				}
				return "R|G|" + Dispatch(new Request(f));
			}
			catch (ServerError e)
			{
				return "R|E|" + code + "|" + e.Code + "|" + e.Message + "|";
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				return "R|E|" + code + "|199|Malformed request|";
			}
		}
	}

	string Dispatch(Request r)
	{
		if (r.Code == "U1")
		{
			return CreateUser(r);
		}

		User me;
		if (!Users.TryGetValue(r.UserId, out me) || me.Password != r.Password)
		{
			throw new ServerError("201", "Invalid username or password");
		}

		switch (r.Code)
		{
			case "U2": return Details(me);
			case "U3": return UpdateUser(r, me);
			case "U4": return Details(me);
			case "F1": return FriendSearch(r);
			case "F2": return FriendAdd(r, me);
			case "F3": return FriendRequests(r, me);
			case "F4": return FriendApprove(r, me);
			case "F5": return FriendUpdate(r, me);
			case "G1": return GameSubmit(r, me);
			case "G2": return GameUpdate(r, me);
			case "G3": return GameList(r, me);
			case "G4": return Matchmaking(r, me);
			case "L1": return LeaderboardSubmit(r, me);
			case "L2": return LeaderboardList(r, me);
			case "P1": return GiftGive(r, me);
			case "P2": return GiftResponse(r, me);
			case "P3": return GiftList(me);
			case "E1": return TrackEvents(r, me);
		}
		throw new ServerError("198", "Unknown message type " + r.Code);
	}

	static string Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(); }

	static string Details(User u) { return u.Id + "|" + u.ScreenName + "|" + u.Email + "|" + u.DeviceId + "|"; }

	string CreateUser(Request r)
	{
		if (string.IsNullOrEmpty(r.UserId) || string.IsNullOrEmpty(r.Password))
		{
			throw new ServerError("102", "User ID and password are required");
		}
		if (Users.ContainsKey(r.UserId))
		{
			throw new ServerError("101", "User already exists");
		}
		User u = new User { Id = r.UserId, Password = r.Password, DeviceId = r.DeviceId };
		if (r.BodyCount == 1)
		{
			// The Facebook form: U1|userId|
			r.Next();
			u.Email = string.Empty;
			u.ScreenName = r.UserId;
		}
		else
		{
			u.Email = r.Next();
			u.ScreenName = r.Next();
		}
		Users[u.Id] = u;
		return Details(u);
	}

	string UpdateUser(Request r, User me)
	{
		string email = r.Next(), password = r.Next(), screenName = r.Next();
		if (email != string.Empty) me.Email = email;
		if (password != string.Empty) me.Password = password;
		if (screenName != string.Empty) me.ScreenName = screenName;
		return Details(me);
	}

	string FriendSearch(Request r)
	{
		string name = r.Next(), email = r.Next();
		List<User> found = Users.Values.Where(u =>
			(name != string.Empty && u.Id.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0) ||
			(email != string.Empty && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))).ToList();
		StringBuilder sb = new StringBuilder(found.Count + "|");
		foreach (User u in found)
		{
			sb.Append("D|" + u.Id + "|" + u.ScreenName + "|" + u.Email + "|");
		}
		return sb.ToString();
	}

	FriendLink LinkBetween(string a, string b)
	{
		return Friends.FirstOrDefault(l => (l.From == a && l.To == b) || (l.From == b && l.To == a));
	}

	string FriendAdd(Request r, User me)
	{
		string who = r.Next();
		if (!Users.ContainsKey(who)) throw new ServerError("301", "No such user");
		if (who == me.Id) throw new ServerError("302", "You cannot add yourself");
		FriendLink link = LinkBetween(me.Id, who);
		if (link != null)
		{
			if (link.State == 'A') throw new ServerError("303", "Already friends");
			if (link.State == 'P') throw new ServerError("304", "A friend request is already pending");
			if (link.State == 'B' && link.From == who) throw new ServerError("305", "Not allowed");
			Friends.Remove(link);
		}
		Friends.Add(new FriendLink { From = me.Id, To = who, State = 'P' });
		return string.Empty;
	}

	string FriendRequests(Request r, User me)
	{
		string filter = r.Next();
		StringBuilder sb = new StringBuilder();
		int count = 0;
		foreach (FriendLink l in Friends)
		{
			bool mine = l.From == me.Id;
			if (!mine && l.To != me.Id) continue;
			char status;
			if (l.State == 'A') status = 'A';
			else if (l.State == 'P') status = mine ? 'P' : 'N';
			else if (l.State == 'R') status = 'R';
			else if (mine) status = 'B';
			else continue;

			bool wanted = filter == "A" ||
				(filter == "M" && mine && (status == 'P' || status == 'R')) ||
				(filter == "F" && status == 'N') ||
				(filter == "B" && status == 'B');
			if (!wanted) continue;

			User other = Users[mine ? l.To : l.From];
			sb.Append("D|" + other.Id + "|" + other.ScreenName + "|" + status + "|");
			count++;
		}
		return count + "|" + Now() + "|" + sb;
	}

	string FriendApprove(Request r, User me)
	{
		string who = r.Next(), action = r.Next();
		FriendLink link = Friends.FirstOrDefault(l => l.From == who && l.To == me.Id && l.State == 'P');
		if (link == null) throw new ServerError("306", "No friend request from this user");
		if (action == "A") link.State = 'A';
		else if (action == "R") link.State = 'R';
		else if (action == "B") { link.From = me.Id; link.To = who; link.State = 'B'; }
		else throw new FormatException();
		return string.Empty;
	}

	string FriendUpdate(Request r, User me)
	{
		string who = r.Next(), action = r.Next();
		FriendLink link = LinkBetween(me.Id, who);
		if (action == "R")
		{
			if (link == null || link.State != 'A') throw new ServerError("307", "Not friends");
			Friends.Remove(link);
		}
		else if (action == "B")
		{
			if (!Users.ContainsKey(who)) throw new ServerError("301", "No such user");
			if (link != null) Friends.Remove(link);
			Friends.Add(new FriendLink { From = me.Id, To = who, State = 'B' });
		}
		else if (action == "U")
		{
			if (link == null || link.State != 'B' || link.From != me.Id) throw new ServerError("308", "Not blocked");
			Friends.Remove(link);
		}
		else throw new FormatException();
		return string.Empty;
	}

	string GameSubmit(Request r, User me)
	{
		string id = r.Next(), action = r.Next(), version = r.Next();
		bool spectators = r.Next() == "Y";
		int numPlayers = r.NextInt();
		string data = r.Next();

		Game game;
		if (action == "C")
		{
			if (numPlayers < 1) throw new ServerError("400", "A game needs players");
			game = new Game { Id = (m_NextGameId++).ToString(), Version = 1, Data = data, Spectators = spectators };
			for (int i = 0; i < numPlayers; i++)
			{
				r.Line();
				Player p = new Player { UserId = r.Next(), Role = r.Next(), Active = r.Next() == "Y", Alert = r.Next() == "Y" };
				if (!Users.ContainsKey(p.UserId)) throw new ServerError("401", "Unknown player [" + p.UserId + "]");
				game.Players.Add(p);
			}
			Games[game.Id] = game;
			return game.Id + "|" + game.Version + "|";
		}

		if (!Games.TryGetValue(id, out game)) throw new ServerError("402", "No such game");
		Player mePlayer = game.Players.FirstOrDefault(p => p.UserId == me.Id);
		if (mePlayer == null) throw new ServerError("404", "Not a player in this game");
		if (game.Complete) throw new ServerError("405", "The game is over");
		if (version != game.Version.ToString()) throw new ServerError("403", "Stale version");
		if (action == "U") game.Data = data;
		else if (action == "F") { game.Data = data; game.Complete = true; }
		else if (action == "R") mePlayer.Active = false;
		else throw new FormatException();
		game.Version++;
		return game.Id + "|" + game.Version + "|";
	}

	string GameUpdate(Request r, User me)
	{
		Game game;
		if (!Games.TryGetValue(r.Next(), out game)) throw new ServerError("402", "No such game");
		if (!game.Spectators && !game.Players.Any(p => p.UserId == me.Id)) throw new ServerError("404", "Not a player in this game");
		StringBuilder sb = new StringBuilder(game.Id + "|" + game.Players.Count + "|" + game.Version + "|" + game.Data + "|");
		foreach (Player p in game.Players)
		{
			sb.Append("D|" + p.UserId + "|" + p.Role + "|");
		}
		return sb.ToString();
	}

	string GameList(Request r, User me)
	{
		r.Next();
		string status = r.Next(), target = r.Next();
		if (target == string.Empty) target = me.Id;
		List<Game> games = Games.Values.Where(g => g.Players.Any(p => p.UserId == target) &&
			(status == "*" || (status == "C") == g.Complete)).ToList();
		StringBuilder sb = new StringBuilder(games.Count + "|" + Now() + "|");
		foreach (Game g in games)
		{
			sb.Append("D|" + g.Id + "|" + g.Version + "|" + (g.Complete ? "C" : "A") + "|");
		}
		return sb.ToString();
	}

	// Callers wait per (filter, players); the caller that fills the queue gets the new game, the others find it in G3.
	string Matchmaking(Request r, User me)
	{
		string filter = r.Next();
		int numPlayers = r.NextInt();
		if (numPlayers < 1) throw new ServerError("400", "A game needs players");
		string key = filter + "|" + numPlayers;
		List<string> waiting;
		if (!m_Matchmaking.TryGetValue(key, out waiting)) m_Matchmaking[key] = waiting = new List<string>();
		if (!waiting.Contains(me.Id)) waiting.Add(me.Id);
		if (waiting.Count < numPlayers) return "||";

		Game game = new Game { Id = (m_NextGameId++).ToString(), Version = 1, Data = string.Empty };
		foreach (string id in waiting.Take(numPlayers))
		{
			game.Players.Add(new Player { UserId = id, Role = "P", Active = true });
		}
		waiting.RemoveRange(0, numPlayers);
		Games[game.Id] = game;
		return game.Id + "|" + game.Version + "|";
	}

	string LeaderboardSubmit(Request r, User me)
	{
		int count = r.NextInt();
		for (int i = 0; i < count; i++)
		{
			r.Line();
			Score s = new Score { UserId = me.Id, Board = r.Next(), Value = r.NextInt(), Seg1 = r.Next(), Seg2 = r.Next(), Seg3 = r.Next() };
			Score old = Scores.FirstOrDefault(o => o.UserId == s.UserId && o.Board == s.Board && o.Seg1 == s.Seg1 && o.Seg2 == s.Seg2 && o.Seg3 == s.Seg3);
			if (old == null) Scores.Add(s);
			else if (s.Value > old.Value) old.Value = s.Value;
		}
		return count + "|";
	}

	static bool SegmentMatches(string a_Wanted, string a_Value)
	{
		return a_Wanted == string.Empty || a_Wanted == "*" || a_Wanted == a_Value;
	}

	string LeaderboardList(Request r, User me)
	{
		string[] boards = r.Next().Split(';');
		string type = r.Next(), target = r.Next();
		int max = r.NextInt(), page = r.NextInt();
		string seg1 = r.Next(), seg2 = r.Next(), seg3 = r.Next();
		if (target == string.Empty) target = me.Id;

		List<Score> onBoards = Scores.Where(s => boards.Contains(s.Board) &&
			SegmentMatches(seg1, s.Seg1) && SegmentMatches(seg2, s.Seg2) && SegmentMatches(seg3, s.Seg3)).ToList();
		HashSet<string> who = null;
		if (type == "U")
		{
			who = new HashSet<string> { target };
		}
		else if (type == "F")
		{
			who = new HashSet<string> { target };
			foreach (FriendLink l in Friends.Where(l => l.State == 'A' && (l.From == target || l.To == target)))
			{
				who.Add(l.From == target ? l.To : l.From);
			}
		}

		// Rank on each board: 1 + the number of higher scores there.
		var ranked = onBoards.Where(s => who == null || who.Contains(s.UserId))
			.Select(s => new { Score = s, Rank = 1 + onBoards.Count(o => o.Board == s.Board && o.Value > s.Value) })
			.OrderBy(e => Array.IndexOf(boards, e.Score.Board)).ThenBy(e => e.Rank).ThenBy(e => e.Score.UserId).ToList();
		if (max > 0)
		{
			ranked = ranked.Skip(Math.Max(page - 1, 0) * max).Take(max).ToList();
		}

		StringBuilder sb = new StringBuilder(ranked.Count + "|");
		foreach (var e in ranked)
		{
			Score s = e.Score;
			sb.Append("D|" + s.UserId + "|" + Users[s.UserId].ScreenName + "|" + s.Board + "|" + s.Value + "|" + s.Seg1 + "|" + s.Seg2 + "|" + s.Seg3 + "|" + e.Rank + "|");
		}
		return sb.ToString();
	}

	string GiftGive(Request r, User me)
	{
		int count = r.NextInt();
		List<Gift> gifts = new List<Gift>();
		for (int i = 0; i < count; i++)
		{
			r.Line();
			Gift g = new Gift { Sender = me.Id, Recipient = r.Next(), GiftId = r.Next(), NativeId = r.Next(), Message = r.Next() };
			if (!Users.ContainsKey(g.Recipient)) throw new ServerError("501", "No such user [" + g.Recipient + "]");
			gifts.Add(g);
		}
		StringBuilder sb = new StringBuilder(count + "|");
		foreach (Gift g in gifts)
		{
			g.Id = (m_NextGiftId++).ToString();
			Gifts[g.Id] = g;
			sb.Append("D|" + g.Id + "|");
		}
		return sb.ToString();
	}

	string GiftResponse(Request r, User me)
	{
		int count = r.NextInt();
		for (int i = 0; i < count; i++)
		{
			r.Line();
			Gift g;
			if (!Gifts.TryGetValue(r.Next(), out g) || g.Recipient != me.Id) throw new ServerError("502", "No such gift");
			string answer = r.Next();
			if (answer != "A" && answer != "R") throw new FormatException();
			g.Status = answer[0];
		}
		return string.Empty;
	}

	string GiftList(User me)
	{
		List<Gift> gifts = Gifts.Values.Where(g => g.Recipient == me.Id).ToList();
		StringBuilder sb = new StringBuilder(gifts.Count + "|" + Now() + "|");
		foreach (Gift g in gifts)
		{
			sb.Append("D|" + g.Id + "|" + g.Sender + "|" + g.GiftId + "|" + g.NativeId + "|" + g.Message + "|" + g.Status + "|");
		}
		return sb.ToString();
	}

	string TrackEvents(Request r, User me)
	{
		int count = r.NextInt();
		for (int i = 0; i < count; i++)
		{
			r.Line();
			Events.Add(new TrackedEvent { UserId = me.Id, EventId = r.Next(), Data = r.Next(), Flags = r.Next() });
		}
		return string.Empty;
	}
}
