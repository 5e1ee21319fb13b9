/*
 * Declares the named choices shared across the game: quality levels, button and fast-forward
 * states, friend, leaderboard and server request kinds, multiplayer phases and build options,
 * tower and targeting types, and spawn modes. Only FastForwardSpeed sets explicit values. Every
 * other member's value is its position starting at 0, so a field left unset holds the first
 * member.
 */
using System;

public enum JALVIBEXQualityLevel {
	Low,
	Medium,
	High,
	Ultra,
}

public enum ButtonState {
	NORMAL,
	OVER,
	ACTIVE,
}

public enum FastForwardSpeed {
	/// <summary>
	/// Each value equals its speed multiplier, so casting TwoTimes to int gives 2. No member is 0,
	/// so an unset field holds a value outside this list.
	/// </summary>
	OneTimes = 1,
	TwoTimes = 2,
	ThreeTimes = 3,
}

public enum FriendApproveAction {
	Approve,
	Reject,
	Block,
}

public enum FriendRequestAction {
	ALL,
	MY_REQ,
	FRIEND_REQ,
	BLOCKED,
}

public enum FriendRequestStatus {
	AcceptedRequest,
	PendingRequest,
	RejectedRequest,
	NewFriendRequest,
	BlockedFriend,
}

public enum FriendUpdateAction {
	Remove,
	Block,
	Unblock,
}

public enum ItemType {
	HoneyPot,
	FireWall,
	HailStorm,
	SuperBless,
	SuperHaste,
	PotOfGold,
	None,
}

public enum LeaderboardRetrievalType {
	Friends,
	All,
	GivenUser,
}

public enum MultiplayerAction {
	None,
	Attack,
	Build,
	Mine,
	Train,
}

public enum MultiplayerBuildOption {
	Catapult,
	EyeInTheSky,
	GoldMine,
	GoldMineUpgrade2,
	GoldMineUpgrade3,
	GoldMineGlobalUpgrade,
	Barracks,
	BarracksCapacityUpgrade2,
	BarracksCapacityUpgrade3,
	BarracksStrengthUpgrade2,
	BarracksStrengthUpgrade3,
	SheepFarm,
	SheepFarmUpgrade2,
	SheepFarmUpgrade3,
}

public enum MultiplayerPhase {
	ReadyToViewActions,
	ShowingDefense,
	ShowingActions,
	ReadyToDefendZones,
	DefendingZones,
	ChoosingActions,
	ReplayingHistory,
	GameIsOver,
	OtherPlayersTurn,
}

public enum PlayerColourType {
	Text,
	RegionGlow,
	RegionCircle,
}

public enum PrefabLabObjectType {
	Root,
	SkinnedMesh,
	NotSpecified,
	Old,
}

public enum PrefixSuffixOrder {
	CentrePrefixSuffix,
	CentreSuffixPrefix,
	PrefixCentreSuffix,
	PrefixSuffixCentre,
	SuffixCentrePrefix,
	SuffixPrefixCentre,
}

/// <summary>
/// Member order fixes each value, so inserting a member renumbers every member after it wherever
/// the numbers are stored or sent.
/// </summary>
public enum ServerMessageType {
	UserLogin,
	UserCreate,
	UserUpdate,
	UserGetProfile,
	FriendSearch,
	FriendAdd,
	FriendRequests,
	FriendApprove,
	FriendUpdate,
	FriendInvite,
	GameSubmit,
	GameUpdate,
	GameList,
	GameMatchmaking,
	LeaderboardSubmit,
	LeaderboardList,
	LeaderboardAggregate,
	LeaderboardTeamList,
	GiftGive,
	GiftResponse,
	GiftList,
	EventTracking,
}

public enum SiegecraftTowerType {
	Wall,
	PotOfOil,
	Crossbow,
	Ballista,
	Catapult,
	Trebuchet,
	Druid,
	RedWizard,
	Mystic,
	Priestess,
	Mage,
	RedDragon,
	BlueDragon,
	GnomeGrinder,
	BlueWizard,
	GnomeHammer,
	/// <summary>
	/// COUNT follows the sixteen towers, Wall at 0 through GnomeHammer at 15, so its value of 16
	/// equals the number of tower types.
	/// </summary>
	COUNT,
}

public enum TextCase {
	None,
	LowerCase,
	UpperCase,
	CamelCase,
}

public enum ZoneNonActionStateToShow {
	DefendRegion,
	DeployDirigible,
	DirigibleInTransit,
	NoDirigiblesAvailable,
	ViewRegion,
	CancelBuilding,
	CancelAction,
	/// <summary>
	/// None is last, with value 7, so the default value 0 is DefendRegion, not None.
	/// </summary>
	None,
}

public enum ZoneStateToShow {
	NonActions,
	StandardActions,
	BuildActions,
	UpgradeGoldMineActions,
	UpgradeBarracksActions,
	AttackActions,
	/// <summary>
	/// Likewise, None here is 6, and an unset field means NonActions.
	/// </summary>
	None,
}

public enum _AttackCreepType {
	Attack,
	Support,
}

public enum _AttackMethod {
	Range,
	Melee,
}

public enum _AttackMode {
	RunNGun,
	StopNAttack,
}

public enum _CDTracking {
	Easy,
	Precise,
}

public enum _GameState {
	Idle,
	Started,
	Ended,
}

public enum _ListState {
	Unassigned,
	Open,
	Close,
}

public enum _RotationMode {
	FullTurret,
	SeparatedBarrel,
}

public enum _ShootObjectType {
	Projectile,
	Missile,
	Beam,
	Effect,
	Arrow,
}

public enum _SpawnMode {
	Continuous,
	WaveCleared,
	RoundBased,
	SkippableContinuous,
	SkippableWaveCleared,
}

public enum _TargetMode {
	Hybrid,
	Air,
	Ground,
}

public enum _TargetPriority {
	Nearest,
	Weakest,
	Toughest,
	Random,
}

/// <summary>
/// _TargetingA and _TargetingArea both put AllAround at 0, but they are separate types and need an
/// explicit cast to mix.
/// </summary>
public enum _TargetingA {
	AllAround,
	FrontalCone,
	Obstacle,
}

public enum _TargetingArea {
	AllAround,
	DirectionalCone,
	StraightLine,
	StraightLineFourWay,
}

public enum _TowerType {
	TurretTower,
	AOETower,
	DirectionalAOETower,
	SupportTower,
	ResourceTower,
	Mine,
	Block,
	Wall,
	StraightLineDirectionalAOETower,
}

public enum _TurretAni {
	Full,
	YAxis,
	None,
}
