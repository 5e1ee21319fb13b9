/*
 * Holds the game's fixed strings and numbers in one class: scene names, scoring, experience and
 * ranking factors, stored-setting keys, Game Center leaderboard and achievement IDs, and Google
 * Play Game Services achievement IDs. The static helpers pick a leaderboard or achievement ID by
 * player count. For any count other than 2, 3 or 4 they log an error and return string.Empty. The
 * single-player leaderboard list is rebuilt on every read. Because these are const, their values
 * are copied into the code that uses them at compile time.
 */
using UnityEngine;

public class Constants
{
    public const string SCENE_PRE_PRE_MAIN_MENU = "scPrePreMainMenu";
    public const string SCENE_PRE_MAIN_MENU = "scPreMainMenu";
    public const string SCENE_BLANK = "scBlankScene";
    public const string SCENE_PROTOTYPE = "Prototype 2";
    public const string SCENE_MAIN_MENU = "scMainMenu";
    public const string SCENE_MAIN_MENU_3D_BIT = "scMainMenu3DBit";
    public const string SCENE_MAIN_MENU_3D_BIT_MID = "scMainMenu3DBitMid";
    public const string SCENE_MAIN_MENU_3D_BIT_LOW = "scMainMenu3DBitLow";
	public const string SCENE_ASYNC_2PLAYER = "scAsync2Player";
	public const string SCENE_ASYNC_3PLAYER = "scAsync3Player";
	public const string SCENE_ASYNC_4PLAYER = "scAsync4Player";
	
	public const string ITUNES_APP_ID = "YOUR_ITUNES_APP_ID";
	
	/// <summary>
	/// The reference size of 960 by 640 is a 3:2 ratio.
	/// </summary>
	public const float SCREEN_WIDTH = 960;
	public const float SCREEN_HEIGHT = 640;
	/// <summary>
	/// This is only a string naming a symbol; holding it here does not define that symbol for
	/// conditional compilation.
	/// </summary>
	public const string DEFINE_CAN_CHEAT = "CHEATS_ENABLED";

	public const int MAX_NUM_FRIENDS_PER_LEVEL = 2;
	public const int TOTAL_FRIENDS_IN_LEVEL_SELECT = 5;

	// Single player scoring!
	public const float SCORE_MULTIPLIER_EASY = 1.0f;
	/// <summary>
	/// Hard uses twice the score multiplier of easy.
	/// </summary>
	public const float SCORE_MULTIPLIER_HARD = 2.0f;

	public const float SCORE_BONUS_NO_SUPER_WEAPON = 0.0f;
	public const float SCORE_BONUS_LIVES_REMAINING = 25.0f;
	public const float SCORE_BONUS_GOLD_REMAINING = 5.0f;
	public const float SCORE_BONUS_WALLS_REMAINING = 50.0f;
	public const float SCORE_BONUS_UNITS_KILLED = 2.0f;
	public const float SCORE_BONUS_TOWERS_BUILT = 100.0f;
	public const float SCORE_BONUS_TOWERS_UPGRADED = 100.0f;
	/// <summary>
	/// This is the only negative value in the bonus group, so it lowers rather than raises any
	/// total it is added to.
	/// </summary>
	public const float SCORE_BONUS_TOWERS_SOLD = -1000.0f;
	public const float SCORE_BONUS_PERFECT = 2000.0f;

	// Multplayer Scoring!
	public const float SCORE_ASYNC_ENEMIES_KILLED_MULTIPLIER = 3.0f;
	public const float SCORE_ASYNC_TOWERS_BUILT_MULTIPLIER = 10.0f;
	public const float SCORE_ASYNC_LIVES_REMAINING_MULTIPLIER = 5.0f;
	public const float SCORE_ASYNC_GOLD_REMAINING_MULTIPLIER = 3.0f;
	public const float SCORE_ASYNC_TOWERS_UPGRADED_MULTIPLIER = 5.0f;
	public const float SCORE_ASYNC_BEAT_LIZARD_KNIGHTS_MULTIPLIER = 50.0f;
	/// <summary>
	/// Knights are worth 50 whether beaten by lizards or by players, and player catapults are worth
	/// 100. The not-beaten variants below are exactly half of these values.
	/// </summary>
	public const float SCORE_ASYNC_BEAT_PLAYER_KNIGHTS_MULTIPLIER = 50.0f;
	public const float SCORE_ASYNC_BEAT_PLAYER_CATAPULTS_MULTIPLIER = 100.0f;
	public const float SCORE_ASYNC_NOT_BEAT_PLAYER_KNIGHTS_MULTIPLIER = 25.0f;
	public const float SCORE_ASYNC_NOT_BEAT_PLAYER_CATAPULTS_MULTIPLIER = 50.0f;

	/// <summary>
	/// These are whole-number values, unlike the float multipliers above. The level 3 upgrade is
	/// worth twice the level 2 one, and the global gold mine matches level 3.
	/// </summary>
	public const int SCORE_ASYNC_BUILDING_COMPLETE = 50;
	public const int SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_2_COMPLETE = 50;
	public const int SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_3_COMPLETE = 100;
	public const int SCORE_ASYNC_BUILDING_GOLD_MINE_GLOBAL_COMPLETE = 100;
	public const int SCORE_ASYNC_CONTROLLING_CENTER_ZONE = 100;

	public const float EXPERIENCE_PERFECT_MULTIPLIER = 1;
	/// <summary>
	/// The waves and lives shares add up to 0.5, and the easy multiplier is half the perfect one.
	/// </summary>
	public const float EXPERIENCE_WAVES_COMPLETE_PERCENTAGE = 0.15f;
	public const float EXPERIENCE_LIVES_REMAINING_PERCENTAGE = 0.35f;
	public const float EXPERIENCE_EASY_MULTIPLIER = 0.5f;
	
	/// <summary>
	/// The overall competitive set has rating, played, won and abandoned boards. The
	/// per-player-count sets below have no abandoned board, and the friendly set has only rating
	/// and won.
	/// </summary>
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_RATING = "grp.sctd.async.competitive";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_PLAYED = "grp.sctd.async.competitive.played";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_WON = "grp.sctd.async.competitive.won";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_ABANDONED = "grp.sctd.async.abandoned";
	
	/// <summary>
	/// Only these 2, 3 and 4 player sets can be reached through the lookup helpers further down.
	/// </summary>
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_2PLAYER_RATING = "grp.sctd.async.2player.rating";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_2PLAYER_PLAYED = "grp.sctd.async.2player.played";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_2PLAYER_WON = "grp.sctd.async.2player.won";
	
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_3PLAYER_RATING = "grp.sctd.async.3player.rating";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_3PLAYER_PLAYED = "grp.sctd.async.3player.played";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_3PLAYER_WON = "grp.sctd.async.3player.won";
	
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_4PLAYER_RATING = "grp.sctd.async.4player.rating";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_4PLAYER_PLAYED = "grp.sctd.async.4player.played";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_4PLAYER_WON = "grp.sctd.async.4player.won";

	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_FRIENDLY_RATING = "grp.sctd.async.friendly.rating";
	public const string MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_FRIENDLY_WON = "grp.sctd.async.friendly.won";
	
	public const long MULTIPLAYER_RATING_BASE = 0;
	
	
	// Caching constants
	public const char CACHE_SPLIT_CHAR = '@';
	
	public const string PLAYER_PREFS_ASYNC_GAME_CACHING_LIST = "GameCaching";
	public const string PLAYER_PREFS_GAME_DATA_CACHING = "AGDC_";
	public const string PLAYER_PREFS_GAME_CENTER_PLAYER_CACHING = "GCPC_";
	public const string PLAYER_PREFS_ASYNC_GAME_OPENED = "GOpened";
	public const string PLAYER_PREFS_ASYNC_GAME_FINISHED_AWARDED_RANKING = "RAward";
	public const string PLAYER_PREFS_ASYNC_GAME_QUIT = "GQuit";
	public const string PLAYER_PREFS_ASYNC_NUM_ROUNDS_SAVED = "AsyncNumRoundsSaved";
	public const string PLAYER_PREFS_ASYNC_IS_RANKED_GAME = "AsyncIsRankedGame";
	
	public const string PLAYER_PREFS_HOTSEAT_MULTIPLAYER_GAME_SAVE = "HSMPG";
	
	// Tower unlocking!
	public const string PLAYER_PREFS_LAST_LEVEL_LOADED_ID = "PprefsLastLevelLoadedID";
	
	// Ranking constants
	public const float RANKING_NORMALISATION_2P_WIN			= 1.2f;
	public const float RANKING_NORMALISATION_2P_LOSS		= 0.8f;
	
	/// <summary>
	/// Both factors fall as the player count grows. Win factors for 2, 3 and 4 players are 1.2, 0.9
	/// and 0.7, and loss factors are 0.8, 0.45 and 0.3.
	/// </summary>
	public const float RANKING_NORMALISATION_3P_WIN			= 0.9f;
	public const float RANKING_NORMALISATION_3P_LOSS		= 0.45f;
	
	public const float RANKING_NORMALISATION_4P_WIN			= 0.7f;
	public const float RANKING_NORMALISATION_4P_LOSS		= 0.3f;
	
	/// <summary>
	/// Across the five difference bands from GR_10K to LE_10K, win factors fall from 1.0 through
	/// 0.8, 0.6 and 0.4 to 0.2. Loss factors rise from 0.2 through 0.3, 0.5 and 0.7 to 0.9, so each
	/// band's pair moves in opposite directions.
	/// </summary>
	public const float RANKING_DIFFERENCE_GR_10K_WIN		= 1.0f;
	public const float RANKING_DIFFERENCE_GR_10K_LOSS		= 0.2f;
	
	public const float RANKING_DIFFERENCE_GR_1K_WIN			= 0.8f;
	public const float RANKING_DIFFERENCE_GR_1K_LOSS		= 0.3f;
	
	public const float RANKING_DIFFERENCE_EQ_1K_WIN			= 0.6f;
	public const float RANKING_DIFFERENCE_EQ_1K_LOSS		= 0.5f;
	
	public const float RANKING_DIFFERENCE_LE_1K_WIN			= 0.4f;
	public const float RANKING_DIFFERENCE_LE_1K_LOSS		= 0.7f;
	
	public const float RANKING_DIFFERENCE_LE_10K_WIN		= 0.2f;
	public const float RANKING_DIFFERENCE_LE_10K_LOSS		= 0.9f;
	
	/// <summary>
	/// Loss and win base points mirror each other at -100 and 100. The bottom-25 win pays the most
	/// at 150, the middle-50 pays 130, and the top-25 pays the same as the plain win.
	/// </summary>
	public const float RANKING_BASE_POINTS_LOSS				= -100.0f;
	public const float RANKING_BASE_POINTS_WIN				= 100.0f;
	public const float RANKING_BASE_POINTS_WIN_BOTTOM_25	= 150.0f;
	public const float RANKING_BASE_POINTS_WIN_MIDDLE_50	= 130.0f;
	public const float RANKING_BASE_POINTS_WIN_TOP_25		= 100.0f;
	public const float RANKING_BONUS_PER_GAME				= 100.0f;
	
	public const long RANKING_ABANDON_PENALTY				= 0;
	
	// Social Networking Constants - from Main Menu
	public const string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	public const string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
	
	public const string BLOWFISH_TWITTER_USERNAME = "examplestudio";
	public const string BLOWFISH_TWITTER_USERID = "100000001";
	public const string BLOWFISH_FACEBOOK = "http://www.facebook.com/examplestudio";
	public const string CRESCENT_MOON_TWITTER_USERNAME = "example_publisher";
	public const string CRESCENT_MOON_TWITTER_USERID = "100000002";
	public const string CRESCENT_MOON_FACEBOOK = "http://www.facebook.com/pages/Example-Publisher/100000000000003";

	public const string FACEBOOK_SIEGECRAFT_TD_APP_ID = "YOUR_FACEBOOK_APP_ID";
	
	// In-game constants
	public const string PLAYER_PREFS_SHOWN_BLOCKING_PATH_POPUP = "PPBlockingPath";
	public const int NUM_TIMES_TO_SHOW_BLOCKING_PATH_POPUP = 3;
	
	// Achievements!
	public const string ACHIEVEMENT_PLAY_MULTIPLAYER = "grp.multiplayer.playgame";

	/// <summary>
	/// These per-player-count win achievements are also reachable through
	/// GetGameWonAchievementIDForPlayers, which covers 2 to 4 players only.
	/// </summary>
	public const string ACHIEVEMENT_WIN_2P_RANKED = "grp.multiplayer.winranked2p";
	public const string ACHIEVEMENT_WIN_3P_RANKED = "grp.multiplayer.winranked3p";
	public const string ACHIEVEMENT_WIN_4P_RANKED = "grp.multiplayer.winranked4p";

	public const string ACHIEVEMENT_MP_RATING_1K = "grp.multiplayer.rating1k";
	public const string ACHIEVEMENT_MP_RATING_10K = "grp.multiplayer.rating10k";

	public const string ACHIEVEMENT_MP_CENTER = "grp.multiplayer.center";
	public const string ACHIEVEMENT_MP_DIRIGIBLE = "grp.multiplayer.deploydirigible";
	public const string ACHIEVEMENT_MP_UPGRADE_BUILDING = "grp.multiplayer.upgradebuilding";
	public const string ACHIEVEMENT_MP_ATTACK_CATAPULT = "grp.multiplayer.attackcatapult";
	public const string ACHIEVEMENT_MP_PLAY_HOTSEAT = "grp.multiplayer.playhotseat";

	public const string ACHIEVEMENT_PERFECT_EASY = "grp.single.perfecteasy";
	public const string ACHIEVEMENT_PERFECT_HARD = "grp.single.perfecthard";

	public const string ACHIEVEMENT_SOCIAL_SHARING = "grp.social.share";
	public const string ACHIEVEMENT_VIDEO_SHARING = "grp.social.videoshare";

	// GPG Mappings
	public const string ACHIEVEMENT_GPG_MP_PLAY_HOTSEAT = "CgkIl8-Nt8UTEAIQGQ";
	/// <summary>
	/// Only four achievements have counterparts in this group: hotseat play, perfect easy, perfect
	/// hard and social sharing. The other achievement IDs above have no entry here.
	/// </summary>
	public const string ACHIEVEMENT_GPG_PERFECT_EASY = "CgkIl8-Nt8UTEAIQFw";
	public const string ACHIEVEMENT_GPG_PERFECT_HARD = "CgkIl8-Nt8UTEAIQGA";

	public const string ACHIEVEMENT_GPG_SOCIAL_SHARING = "CgkIl8-Nt8UTEAIQGg";
	
	
	

	/// <summary>
	/// Returns the rating board for 2 to 4 players. Any other count, such as 1 or 5, logs an error
	/// and returns string.Empty, so callers must check for an empty result before use.
	/// </summary>
	public static string GetRatingLeaderboardIDForPlayers(int a_NumPlayers)
	{
		if (a_NumPlayers == 2) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_2PLAYER_RATING;
		} else if (a_NumPlayers == 3) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_3PLAYER_RATING;
		} else if (a_NumPlayers == 4) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_4PLAYER_RATING;
		}
		
		Debug.LogError("No leaderboard for numPlayers = [" + a_NumPlayers + "]...");
		return string.Empty;
	}
	
	/// <summary>
	/// Uses the same player-count mapping as the rating lookup, so 3 gives the 3-player played
	/// board and 5 gives string.Empty.
	/// </summary>
	public static string GetGamesPlayedLeaderboardIDForPlayers(int a_NumPlayers)
	{
		if (a_NumPlayers == 2) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_2PLAYER_PLAYED;
		} else if (a_NumPlayers == 3) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_3PLAYER_PLAYED;
		} else if (a_NumPlayers == 4) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_4PLAYER_PLAYED;
		}
		
		Debug.LogError("No leaderboard for numPlayers = [" + a_NumPlayers + "]...");
		return string.Empty;
	}
	
	/// <summary>
	/// Uses the same mapping for won boards; the overall and friendly won boards cannot be reached
	/// through it.
	/// </summary>
	public static string GetGamesWonLeaderboardIDForPlayers(int a_NumPlayers)
	{
		if (a_NumPlayers == 2) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_2PLAYER_WON;
		} else if (a_NumPlayers == 3) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_3PLAYER_WON;
		} else if (a_NumPlayers == 4) {
			return MULTIPLAYER_GAME_CENTER_LEADERBOARD_ID_4PLAYER_WON;
		}
		
		Debug.LogError("No leaderboard for numPlayers = [" + a_NumPlayers + "]...");
		return string.Empty;
	}
	
	/// <summary>
	/// Builds a new ten-element array on each read, so a caller that changes the array does not
	/// affect later reads, at the cost of one allocation per access.
	/// </summary>
	public static string[] ALL_GAME_CENTER_SINGLE_PLAYER_LEADERBOARDS
	{
		get
		{
			return new string[]{"grp.sctd.jungle.levels",
			                    "grp.sctd.jungle.endless.1",
			                    "grp.sctd.mountain.levels",
			                    "grp.sctd.snowy.levels",
			                    "grp.sctd.mountain.endless.1",
			                    "grp.sctd.cave.levels",
			                    "grp.sctd.cave.endless.1",
			                    "grp.sctd.cave.endless.2",
			                    "grp.sctd.forest.levels",
			                    "grp.sctd.forest.endless.1"};
		}
	}
	
	/// <summary>
	/// Maps 2, 3 and 4 to the ranked win achievements; any other count logs an error and returns
	/// string.Empty.
	/// </summary>
	public static string GetGameWonAchievementIDForPlayers(int a_NumPlayers)
	{
		if (a_NumPlayers == 2) {
			return ACHIEVEMENT_WIN_2P_RANKED;
		} else if (a_NumPlayers == 3) {
			return ACHIEVEMENT_WIN_3P_RANKED;
		} else if (a_NumPlayers == 4) {
			return ACHIEVEMENT_WIN_4P_RANKED;
		}
		
		Debug.LogError("No achievement ID for numPlayers = [" + a_NumPlayers + "]...");
		return string.Empty;
	}
}
