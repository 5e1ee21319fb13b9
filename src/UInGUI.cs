using System.Collections.Generic;
using UnityEngine;

public class UInGUI : MonoBehaviour
{
	public enum _BuildMode
	{
		DragNDrop,
		PointNBuild,
		TowerNPosition,
	}

	const string BUILD_MODE_PREFS = "BuildMode";

	private static UInGUI m_Instance;

	public static _BuildMode CurrentBuildMode
	{
		get { return (_BuildMode)PlayerPrefs.GetInt(BUILD_MODE_PREFS, (int)_BuildMode.PointNBuild); }
		set { PlayerPrefs.SetInt(BUILD_MODE_PREFS, (int)value); }
	}

	public ButtonTowerTemplate[] m_BuildButtons = new ButtonTowerTemplate[0];
	public bool m_ShowEmptyBuildButtons = true;
	public GameObject m_GUIBlocker;
	public GameObject m_InGameMenu;
	public FastForwardButton m_FastForwardButton;
	public GameObject m_UpgradeButton;

	private List<UIWidget> m_PauseButtonWidgets = new List<UIWidget>();
	private int m_OriginalMaxBuildButtons;
	private bool m_IsGamePaused;
	private bool m_IsMenuOpen;
	private bool m_CanSelectTower = true;
	private UnitTower m_TowerToBeBuilt;
	private Platform m_SelectedPlatform;
	private Node m_SelectedNode;
	private UnitTower m_SelectedTower;

	public bool IsGamePaused { get { return m_IsGamePaused; } }
	public bool IsMenuOpen { get { return m_IsMenuOpen; } }

	void Awake()
	{
		m_Instance = this;
		m_OriginalMaxBuildButtons = m_BuildButtons.Length;
		GameControl.onResourceE += UpdateBuildButtons;
		if (m_InGameMenu != null)
			m_InGameMenu.SetActive(false);
		if (m_GUIBlocker != null)
			m_GUIBlocker.SetActive(false);
		if (m_UpgradeButton != null)
			m_UpgradeButton.SetActive(false);
	}

	void OnDestroy()
	{
		GameControl.onResourceE -= UpdateBuildButtons;
		if (m_Instance == this)
			m_Instance = null;
	}

	void Start()
	{
		UnitTower[] towers = BuildManager.GetTowerList() ?? new UnitTower[0];
		int count = Mathf.Min(towers.Length, m_OriginalMaxBuildButtons);
		int offset = m_ShowEmptyBuildButtons ? 0 : m_OriginalMaxBuildButtons - count;
		for (int i = 0; i < m_BuildButtons.Length; i++)
		{
			int towerIndex = i - offset;
			bool hasTower = towerIndex >= 0 && towerIndex < count;
			m_BuildButtons[i].MatchingUnitTower = hasTower ? towers[towerIndex] : null;
			m_BuildButtons[i].gameObject.SetActive(hasTower || m_ShowEmptyBuildButtons);
			if (hasTower && m_BuildButtons[i].m_Icon != null)
				m_BuildButtons[i].m_Icon.spriteName = towers[towerIndex].m_IconImageName;
		}
		UpdateBuildButtons();
	}

	void UpdateBuildButtons()
	{
		if (m_Instance != this)
			return;
		foreach (ButtonTowerTemplate button in m_BuildButtons)
		{
			if (button == null || !button.gameObject.activeSelf)
				continue;
			if (m_CanSelectTower && button.MatchingUnitTower != null && GameControl.HasSufficientResource(button.MatchingUnitTower.GetCost()))
				button.EnableButton();
			else
				button.DisableButton();
		}
	}

	// A build button (tower or wall) sends this through its button message.
	void OnBuildButton(GameObject a_Button)
	{
		if (!m_CanSelectTower || m_IsGamePaused)
			return;
		ButtonTowerTemplate towerButton = a_Button.GetComponent<ButtonTowerTemplate>();
		UnitTower tower = towerButton != null ? towerButton.MatchingUnitTower : BuildManager.buildManager.wallTower;
		if (tower == null || !GameControl.HasSufficientResource(tower.GetCost()))
			return;
		if (m_SelectedNode != null)
		{
			BuildManager.BuildTower(tower, m_SelectedPlatform, m_SelectedNode);
			m_SelectedNode = null;
			m_TowerToBeBuilt = null;
		}
		else
		{
			m_TowerToBeBuilt = tower;
		}
	}

	// A tap on the level: picks the node under it, and builds there when a tower is waiting.
	void Update()
	{
		if (m_IsGamePaused || !Input.GetMouseButtonUp(0) || Camera.main == null)
			return;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (BuildManager.buildManager == null || BuildManager.buildManager.platforms.Length == 0 || Mathf.Abs(ray.direction.y) < 0.0001f)
			return;
		float height = BuildManager.buildManager.platforms[0].transform.position.y;
		Vector3 point = ray.origin + ray.direction * ((height - ray.origin.y) / ray.direction.y);
		Platform platform;
		Node node;
		if (!BuildManager.GetNodeAtPosition(point, out platform, out node))
			return;
		// A tap on a built tower offers its upgrade when it has one and it is affordable.
		m_SelectedTower = null;
		foreach (UnitTower t in UnitTower.s_Built)
		{
			if (t.occupiedNode == node)
				m_SelectedTower = t;
		}
		if (m_UpgradeButton != null)
			m_UpgradeButton.SetActive(m_SelectedTower != null && m_SelectedTower.IsUpgradable() && GameControl.HasSufficientResource(m_SelectedTower.GetUpgradeCost()));
		if (node.occupied)
			return;
		if (m_TowerToBeBuilt != null)
		{
			BuildManager.BuildTower(m_TowerToBeBuilt, platform, node);
			m_TowerToBeBuilt = null;
		}
		else
		{
			m_SelectedPlatform = platform;
			m_SelectedNode = node;
			BuildManager.ShowIndicator(node);
		}
	}

	// The upgrade button in the HUD, shown for the tapped tower.
	void OnUpgradeButton()
	{
		if (m_SelectedTower != null && !m_IsGamePaused && BuildManager.UpgradeTower(m_SelectedTower))
			Debug.Log("UInGUI :: Upgrading [" + m_SelectedTower.UnitName + "] to level " + m_SelectedTower.GetLevel() + ".");
		m_UpgradeButton.SetActive(false);
	}

	// The wave button in the HUD.
	void OnSpawnButton()
	{
		StartSpawningEnemies();
	}

	public void RegisterNewPauseButtonWidget(UIWidget a_Widget)
	{
		if (a_Widget != null)
			m_PauseButtonWidgets.Add(a_Widget);
	}

	public void OnPauseGame()
	{
		if (m_IsGamePaused)
			return;
		m_IsGamePaused = true;
		scrTimeKeeper.Instance.PauseTime();
		if (m_GUIBlocker != null)
			m_GUIBlocker.SetActive(true);
	}

	public void OnUnpauseGame()
	{
		if (!m_IsGamePaused)
			return;
		m_IsGamePaused = false;
		scrTimeKeeper.Instance.ResumeTime();
		if (m_GUIBlocker != null)
			m_GUIBlocker.SetActive(false);
	}

	public void OnFFButton()
	{
		FastForwardButton button = m_FastForwardButton != null ? m_FastForwardButton : FindObjectOfType(typeof(FastForwardButton)) as FastForwardButton;
		float speed = button != null ? button.CurrentSpeedFloat : 1.0f;
		if (m_IsGamePaused)
			scrTimeKeeper.Instance.SetTimeScaleToResumeTo(speed);
		else
			Time.timeScale = speed;
	}

	public void ShowInGameMenu()
	{
		m_IsMenuOpen = true;
		if (m_InGameMenu != null)
			m_InGameMenu.SetActive(true);
	}

	public void HideInGameMenu()
	{
		m_IsMenuOpen = false;
		if (m_InGameMenu != null)
			m_InGameMenu.SetActive(false);
		OnUnpauseGame();
	}

	public static void ResetTowerToBeBuilt()
	{
		if (m_Instance != null)
		{
			m_Instance.m_TowerToBeBuilt = null;
			m_Instance.m_SelectedNode = null;
		}
	}

	public static void PauseGameStatic()
	{
		if (m_Instance != null)
			m_Instance.OnPauseGame();
	}

	public static void UnpauseGameStatic()
	{
		if (m_Instance != null)
			m_Instance.OnUnpauseGame();
	}

	public static void HideGUIBlocker()
	{
		if (m_Instance != null && m_Instance.m_GUIBlocker != null)
			m_Instance.m_GUIBlocker.SetActive(false);
	}

	public static void SetCanSelectTower(bool a_CanSelect)
	{
		if (m_Instance != null)
		{
			m_Instance.m_CanSelectTower = a_CanSelect;
			if (!a_CanSelect)
				ResetTowerToBeBuilt();
			m_Instance.UpdateBuildButtons();
		}
	}

	public static bool GetShowEmptyBuildButtons()
	{
		return m_Instance != null && m_Instance.m_ShowEmptyBuildButtons;
	}

	public static int GetOriginalMaxBuildButtons()
	{
		return m_Instance != null ? m_Instance.m_OriginalMaxBuildButtons : 0;
	}

	// In a province's defence, each attacking seat's knights come with the first wave.
	public static void StartSpawningEnemies()
	{
		if (GameLevelAsyncManager.m_AsyncGameData != null && SpawnManager.GetCurrentWave() == 0 && SpawnManager.GetTotalWave() > 0)
		{
			List<SubWave> subWaves = new List<SubWave>(SpawnManager.spawnManager.waves[0].subWaves);
			foreach (KeyValuePair<int, int> attacker in GameLevelAsyncManager.m_AsyncGameData.m_ExtraKnightsAttacking)
			{
				SubWave knights = new SubWave { unit = AsyncKnightPrefabManager.GetKnightPrefab(attacker.Key), count = attacker.Value };
				ObjectPoolManager.New(knights.unit, knights.count);
				subWaves.Add(knights);
			}
			SpawnManager.spawnManager.waves[0].subWaves = subWaves.ToArray();
		}
		SpawnManager.Spawn();
	}
}
