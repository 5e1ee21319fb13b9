using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static bool m_IsShowingTutorial;

	// Each stage is shown alone; a stage ends when its instruction steps run out or it sends OnNextStage.
	public GameObject[] m_TutorialStages = new GameObject[0];

	protected int m_CurrentStage = -1;

	protected virtual void Start()
	{
		m_IsShowingTutorial = false;
		HideAllStages();
		if (ShouldDestroyTutorialsOnStart())
		{
			Destroy(gameObject);
			return;
		}
		if (ShouldBeginTutorialsOnStart() && !ShouldHideTutorial())
		{
			int stage = 0;
			while (stage < m_TutorialStages.Length - 1 && GetTutorialViewedStage(stage))
				stage++;
			ShowStage(stage);
		}
	}

	void OnDestroy()
	{
		if (m_CurrentStage >= 0)
			m_IsShowingTutorial = false;
	}

	protected virtual bool ShouldBeginTutorialsOnStart()
	{
		return !GetSkipTutorial() && !GetHasTutorialBeenViewed();
	}

	protected virtual bool ShouldDestroyTutorialsOnStart()
	{
		return GetSkipTutorial() || GetHasTutorialBeenViewed();
	}

	protected virtual bool ShouldHideTutorial()
	{
		return false;
	}

	protected virtual bool GetTutorialViewedStage(int a_Stage)
	{
		return false;
	}

	protected virtual void SetTutorialViewedStage(int a_Stage, bool a_Viewed)
	{
	}

	protected virtual bool GetHasTutorialBeenViewed()
	{
		return false;
	}

	protected virtual void SetHasTutorialBeenViewed(bool a_Viewed)
	{
	}

	protected virtual bool GetSkipTutorial()
	{
		return false;
	}

	protected virtual void SetSkipTutorial(bool a_Skip)
	{
	}

	void ShowStage(int a_Stage)
	{
		m_CurrentStage = a_Stage;
		m_IsShowingTutorial = true;
		HideAllStages();
		m_TutorialStages[a_Stage].SetActive(true);
	}

	void HideAllStages()
	{
		foreach (GameObject stage in m_TutorialStages)
		{
			if (stage != null)
				stage.SetActive(false);
		}
	}

	void OnInstructionStepsFinished()
	{
		OnNextStage();
	}

	void OnNextStage()
	{
		if (m_CurrentStage < 0)
			return;
		SetTutorialViewedStage(m_CurrentStage, true);
		if (m_CurrentStage + 1 < m_TutorialStages.Length)
		{
			ShowStage(m_CurrentStage + 1);
		}
		else
		{
			SetHasTutorialBeenViewed(true);
			EndTutorial();
		}
	}

	void OnSkipTutorial()
	{
		SetSkipTutorial(true);
		EndTutorial();
	}

	void EndTutorial()
	{
		m_CurrentStage = -1;
		m_IsShowingTutorial = false;
		HideAllStages();
		UInGUI.SetCanSelectTower(true);
	}
}
