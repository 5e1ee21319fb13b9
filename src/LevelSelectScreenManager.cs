using UnityEngine;

public class LevelSelectScreenManager : MonoBehaviour
{
	// The chosen level and difficulty; static so they reach the level scene.
	public static LevelLoadData m_LevelToLoad;
	public static bool m_IsLevelHard;

	public GameObject m_LevelSelectParent;
	public GameObject m_DifficultyParent;
	public TowerSelectScreenManager m_TowerSelectScreenManager;

	void OnEnable()
	{
		if (m_DifficultyParent != null)
			m_DifficultyParent.SetActive(false);
	}

	public void LevelSelected(LevelSelection a_Level)
	{
		m_LevelToLoad = a_Level.m_LevelLoadData;
		LevelSelectCameraControl.m_DisableScroll = true;
		m_DifficultyParent.SetActive(true);
	}

	void EasyOnClick()
	{
		m_IsLevelHard = false;
		ShowTowerSelect();
	}

	void HardOnClick()
	{
		m_IsLevelHard = true;
		ShowTowerSelect();
	}

	void DifficultyBackOnClick()
	{
		m_DifficultyParent.SetActive(false);
		LevelSelectCameraControl.m_DisableScroll = false;
	}

	void ShowTowerSelect()
	{
		m_DifficultyParent.SetActive(false);
		LevelSelectCameraControl.m_DisableScroll = false;
		m_LevelSelectParent.SetActive(false);
		m_TowerSelectScreenManager.gameObject.SetActive(true);
		m_TowerSelectScreenManager.RefreshTowerSelectionList();
	}
}
