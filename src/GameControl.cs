using System;
using UnityEngine;

public class GameControl : MonoBehaviour
{
	public delegate void LifeHandler();
	public delegate void SaveGameLoadedHandler();
	public delegate void ResourceHandler();
	public delegate void GameOverHandler(bool a_Won);
	public delegate void ResourceChangeHandler(int a_ID, int a_Amount);

	public static event LifeHandler onLifeE;
	public static event SaveGameLoadedHandler onSaveGameLoadedE;
	public static event ResourceHandler onResourceE;
	public static event GameOverHandler onGameOverE;
	public static event ResourceChangeHandler onResourcesGainedE;
	public static event ResourceChangeHandler onResourcesSpentE;

	public static GameControl gameControl;
	public static _GameState gameState = _GameState.Idle;

	const string ALWAYS_SHOW_GRID_PREFS = "AlwaysShowGridMask";

	public static bool AlwaysShowGridMask
	{
		get { return PlayerPrefs.GetInt(ALWAYS_SHOW_GRID_PREFS, 0) == 1; }
		set { PlayerPrefs.SetInt(ALWAYS_SHOW_GRID_PREFS, value ? 1 : 0); }
	}

	public int playerLife = 20;
	public int[] startingResources = new int[] { 100, 0 };
	public PathTD m_AsyncCatapultPath;
	public ArrowPointer3D m_ArrowPointer3D;
	public WaveNumberPopup m_WaveNumberPopup;

	private int m_PlayerLife;
	private int m_RoundStartPlayerLife;

	void Awake()
	{
		gameControl = this;
		gameState = _GameState.Idle;
		m_PlayerLife = m_RoundStartPlayerLife = playerLife;
		ResourceManager.Init(startingResources);
		Unit.onDeadE += OnCreepDead;
		UnitCreep.onScoreE += OnCreepScored;
		SpawnManager.onWaveStartSpawnE += OnWaveStart;
		SpawnManager.onWaveClearedE += OnWaveCleared;
	}

	void OnDestroy()
	{
		Unit.onDeadE -= OnCreepDead;
		UnitCreep.onScoreE -= OnCreepScored;
		SpawnManager.onWaveStartSpawnE -= OnWaveStart;
		SpawnManager.onWaveClearedE -= OnWaveCleared;
		if (gameControl == this)
			gameControl = null;
	}

	void Start()
	{
		if (LevelSelectScreenManager.m_LevelToLoad != null && SpawnManager.spawnManager != null)
			SpawnManager.spawnManager.endless = LevelSelectScreenManager.m_LevelToLoad.m_IsEndless;
		if (SiegecraftTDGameSave.m_DoLoadFromSave)
			LoadFromSave();
		else if (GameLevelAsyncManager.m_AsyncGameData != null)
			LoadFromAsyncZone();
		RaiseResourceChanged();
	}

	// Puts the province's sheep, and the towers saved after its last defence, into its level.
	void LoadFromAsyncZone()
	{
		AsyncGameData data = GameLevelAsyncManager.m_AsyncGameData;
		if (data.m_CurrentZoneBeingPlayedStartingLives >= 0)
			m_PlayerLife = m_RoundStartPlayerLife = data.m_CurrentZoneBeingPlayedStartingLives;
		AsyncZoneData zone = data.GetLiveZoneData(data.m_CurrentZoneBeingPlayed);
		if (zone != null)
			BuildManager.RestoreTowerLayout(zone.m_ZoneTowerData);
	}

	// Puts the level back as the game save left it at the end of a wave.
	void LoadFromSave()
	{
		SiegecraftTDGameSave.m_DoLoadFromSave = false;
		SiegecraftTDGameSave save = SiegecraftTDGameSave.LoadGame();
		if (save == null)
			return;
		if (save.m_CurrentLives >= 0)
			m_PlayerLife = save.m_CurrentLives;
		ResourceManager.Init(save.m_CurrentResources);
		SpawnManager.SetCurrentWave(save.m_CurrentWave);
		SuperWeaponManager.SetCurrentProgress(save.m_CurrentSuperWeaponPower);
		SuperWeaponManager.HasWeaponBeenUsed = save.m_HasUsedSuperPower;
		BuildManager.RestoreTowerLayout(save.m_TowerData);
		if (StatTracker.m_Instance != null)
		{
			// The score reads only the counts, so the earlier kills, builds and losses come back as placeholders.
			StatTracker.m_Instance.m_UnitsKilled.AddRange(new UnitCreep[save.m_NumUnitsKilledProgress]);
			StatTracker.m_Instance.m_TowersBuilt.AddRange(new UnitTower[save.m_NumTowersBuiltProgress]);
			StatTracker.m_Instance.m_TowersDestroyed.AddRange(new UnitTower[save.m_NumTowersDestroyedProgress]);
			StatTracker.m_Instance.m_NumTowerUpgrades = save.m_NumTowersUpgradedProgress;
		}
		if (onSaveGameLoadedE != null)
			onSaveGameLoadedE();
	}

	public static int GetPlayerLife()
	{
		return gameControl != null ? gameControl.m_PlayerLife : 0;
	}

	public static int GetRoundStartPlayerLife()
	{
		return gameControl != null ? gameControl.m_RoundStartPlayerLife : 0;
	}

	public static int GetResourceVal(int a_ID)
	{
		return ResourceManager.GetResourceVal(a_ID);
	}

	public static int[] GetAllResourceVal()
	{
		return ResourceManager.GetAllResourceVal();
	}

	public static bool HasSufficientResource(int[] a_Cost)
	{
		return ResourceManager.HasSufficientResource(a_Cost);
	}

	public static void SpendResource(int[] a_Cost)
	{
		for (int i = 0; i < a_Cost.Length; i++)
		{
			if (a_Cost[i] == 0)
				continue;
			ResourceManager.Add(i, -a_Cost[i]);
			if (onResourcesSpentE != null)
				onResourcesSpentE(i, a_Cost[i]);
		}
		RaiseResourceChanged();
	}

	public static void GainResource(int[] a_Gain)
	{
		for (int i = 0; i < a_Gain.Length; i++)
		{
			if (a_Gain[i] == 0)
				continue;
			ResourceManager.Add(i, a_Gain[i]);
			if (onResourcesGainedE != null)
				onResourcesGainedE(i, a_Gain[i]);
		}
		RaiseResourceChanged();
	}

	static void RaiseResourceChanged()
	{
		if (onResourceE != null)
			onResourceE();
	}

	void OnCreepDead(UnitCreep a_Creep)
	{
		if (gameControl == this && gameState != _GameState.Ended)
			GainResource(a_Creep.value);
	}

	void OnCreepScored(UnitCreep a_Creep)
	{
		if (gameControl != this || gameState == _GameState.Ended)
			return;
		m_PlayerLife = Mathf.Max(0, m_PlayerLife - 1);
		if (onLifeE != null)
			onLifeE();
		if (m_PlayerLife == 0)
			GameOver(false);
	}

	void OnWaveStart(int a_Wave)
	{
		if (gameControl != this)
			return;
		if (gameState == _GameState.Idle)
			gameState = _GameState.Started;
		if (m_WaveNumberPopup != null)
			m_WaveNumberPopup.Show(a_Wave, SpawnManager.GetTotalWave());
		if (m_ArrowPointer3D != null && SpawnManager.spawnManager.defaultPath != null)
			m_ArrowPointer3D.Show(SpawnManager.spawnManager.defaultPath);
	}

	void OnWaveCleared(int a_Wave)
	{
		if (gameControl != this || gameState == _GameState.Ended)
			return;
		Wave wave = SpawnManager.spawnManager.waves[Mathf.Min(a_Wave, SpawnManager.spawnManager.waves.Length - 1)];
		LevelLoadData level = LevelSelectScreenManager.m_LevelToLoad;
		float multiplier = level == null ? 1f : (LevelSelectScreenManager.m_IsLevelHard ? level.m_HardModeWaveGoldMultiplier : level.m_EasyModeWaveGoldMultiplier);
		int[] gain = new int[wave.resourceGain.Length];
		for (int i = 0; i < gain.Length; i++)
			gain[i] = Mathf.RoundToInt(wave.resourceGain[i] * multiplier);
		GainResource(gain);
		if (SpawnManager.AllWavesCleared())
			GameOver(true);
		else
			SiegecraftTDGameSave.SaveGame();
	}

	void GameOver(bool a_Won)
	{
		if (gameState == _GameState.Ended)
			return;
		gameState = _GameState.Ended;
		SiegecraftTDGameSave.ClearGameSave();
		if (onGameOverE != null)
			onGameOverE(a_Won);
	}
}
