// Replacement for the tower-defence toolkit's SpawnManager: spawns each wave's sub-waves on their paths and tracks when a wave is cleared.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
	public SubWave[] subWaves = new SubWave[0];
	public int[] resourceGain = new int[2];
}

public class SpawnManager : MonoBehaviour
{
	public static SpawnManager spawnManager;

	public static event Action<int> onWaveStartSpawnE;
	public static event Action<int> onWaveClearedE;

	public _SpawnMode spawnMode = _SpawnMode.WaveCleared;
	public PathTD defaultPath;
	public Wave[] waves = new Wave[0];
	public float timeBetweenWaves = 3f;
	public bool endless;

	// Waves started so far; the next wave to spawn is waves[m_CurrentWave].
	private int m_CurrentWave;
	private int m_WavesCleared;
	private Dictionary<int, int> m_Active = new Dictionary<int, int>();
	private Dictionary<int, int> m_Pending = new Dictionary<int, int>();

	void Awake()
	{
		spawnManager = this;
		ObjectPoolManager.Init();
		UnitCreep.s_Active.Clear();
		UnitTower.s_Built.Clear();
		Unit.onDeadE += OnCreepRemoved;
		UnitCreep.onScoreE += OnCreepRemoved;
		foreach (Wave w in waves)
		{
			foreach (SubWave s in w.subWaves)
			{
				if (s.unit != null)
					ObjectPoolManager.New(s.unit, s.count);
			}
		}
	}

	void OnDestroy()
	{
		Unit.onDeadE -= OnCreepRemoved;
		UnitCreep.onScoreE -= OnCreepRemoved;
		if (spawnManager == this)
			spawnManager = null;
	}

	public static int GetCurrentWave()
	{
		return spawnManager != null ? spawnManager.m_CurrentWave : 0;
	}

	public static int GetTotalWave()
	{
		return spawnManager != null ? spawnManager.waves.Length : 0;
	}

	public static void SetCurrentWave(int wave)
	{
		if (spawnManager != null && wave >= 0)
			spawnManager.m_CurrentWave = spawnManager.m_WavesCleared = wave;
	}

	public static bool AllWavesCleared()
	{
		return spawnManager != null && !spawnManager.endless && spawnManager.m_WavesCleared >= spawnManager.waves.Length;
	}

	// Starts the next wave, unless the current one must be cleared first.
	public static void Spawn()
	{
		if (spawnManager != null)
			spawnManager.SpawnNextWave(true);
	}

	private void SpawnNextWave(bool byPlayer)
	{
		if (GameControl.gameState == _GameState.Ended || waves.Length == 0 || (!endless && m_CurrentWave >= waves.Length))
			return;
		bool waveActive = m_WavesCleared < m_CurrentWave;
		if (waveActive && (spawnMode == _SpawnMode.WaveCleared || spawnMode == _SpawnMode.RoundBased ||
		                   (spawnMode == _SpawnMode.Continuous && byPlayer)))
			return;
		int index = m_CurrentWave++;
		Wave wave = waves[Mathf.Min(index, waves.Length - 1)];
		m_Active[index] = 0;
		m_Pending[index] = 0;
		foreach (SubWave s in wave.subWaves)
		{
			m_Pending[index] += s.count;
			StartCoroutine(SpawnSubWave(SubWave.DeepCopy(s), index));
		}
		if (onWaveStartSpawnE != null)
			onWaveStartSpawnE(index);
		if (spawnMode == _SpawnMode.Continuous || spawnMode == _SpawnMode.SkippableContinuous)
			StartCoroutine(SpawnAfter(timeBetweenWaves));
	}

	private IEnumerator SpawnAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		SpawnNextWave(false);
	}

	private IEnumerator SpawnSubWave(SubWave subWave, int waveIndex)
	{
		if (subWave.delay > 0)
			yield return new WaitForSeconds(subWave.delay);
		PathTD path = subWave.path != null ? subWave.path : defaultPath;
		for (int i = 0; i < subWave.count; i++)
		{
			if (i > 0)
				yield return new WaitForSeconds(subWave.interval);
			Vector3 pos = path.waypoints[0].position;
			GameObject obj = ObjectPoolManager.Spawn(subWave.unit, pos, Quaternion.identity);
			m_Pending[waveIndex]--;
			m_Active[waveIndex]++;
			obj.GetComponent<UnitCreep>().Init(path, waveIndex, subWave.overrideHP, subWave.overrideMoveSpd);
		}
		subWave.spawned = true;
	}

	private void OnCreepRemoved(UnitCreep creep)
	{
		if (spawnManager == this && m_Active.ContainsKey(creep.waveID))
			m_Active[creep.waveID]--;
	}

	// A wave counts as cleared in the frame after its last creep went, once every listener has seen that creep.
	void Update()
	{
		foreach (int wave in new List<int>(m_Active.Keys))
			CheckCleared(wave);
	}

	private void CheckCleared(int index)
	{
		if (m_Active[index] > 0 || m_Pending[index] > 0)
			return;
		m_Active.Remove(index);
		m_Pending.Remove(index);
		m_WavesCleared++;
		if (onWaveClearedE != null)
			onWaveClearedE(index);
		if ((spawnMode == _SpawnMode.WaveCleared || spawnMode == _SpawnMode.SkippableWaveCleared) && !AllWavesCleared())
			StartCoroutine(SpawnAfter(timeBetweenWaves));
	}
}
