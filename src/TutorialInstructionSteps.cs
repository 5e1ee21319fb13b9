using UnityEngine;

public class TutorialInstructionSteps : MonoBehaviour
{
	// The steps in order; when empty, the child objects are the steps.
	public GameObject[] m_Steps = new GameObject[0];

	private int m_CurrentStep = -1;

	void Awake()
	{
		if (m_Steps.Length == 0)
		{
			m_Steps = new GameObject[transform.childCount];
			for (int i = 0; i < m_Steps.Length; i++)
				m_Steps[i] = transform.GetChild(i).gameObject;
		}
	}

	void OnEnable()
	{
		JumpToStep(0);
	}

	// Shows one step; past the last one, tells the tutorial manager above that these steps are done.
	// A step's OnEnable may jump again, so the step is set before it is shown.
	public void JumpToStep(int a_Step)
	{
		m_CurrentStep = a_Step;
		for (int i = 0; i < m_Steps.Length; i++)
		{
			if (i != a_Step)
				m_Steps[i].SetActive(false);
		}
		if (a_Step < m_Steps.Length)
		{
			m_Steps[a_Step].SetActive(true);
		}
		else
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				TutorialManager manager = t.GetComponent<TutorialManager>();
				if (manager != null)
				{
					manager.SendMessage("OnInstructionStepsFinished");
					break;
				}
			}
		}
	}

	void OnNextButtonPressed()
	{
		JumpToStep(m_CurrentStep + 1);
	}
}
