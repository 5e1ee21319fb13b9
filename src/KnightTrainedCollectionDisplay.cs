using UnityEngine;
using System.Collections;

// The trained-knights icon over a province after training: shown by the replay, tapped (or fired) to collect.
public class KnightTrainedCollectionDisplay : MonoBehaviour
{
	[HideInInspector]
	public MultiplayerZone m_MultiplayerZone;
	public UILabel m_NumKnightsLabel;
	public ParticleSystem m_KnightEffect;
	public float m_EffectDuration = 1.0f;

	private bool m_HasBeenPressed;

	public bool HasBeenPressed
	{
		get { return m_HasBeenPressed; }
	}

	public void Show(int a_NumKnightsGained)
	{
		m_HasBeenPressed = false;
		if(m_NumKnightsLabel != null)
		{
			m_NumKnightsLabel.text = "+" + a_NumKnightsGained;
		}
		gameObject.SetActive(true);
	}

	void OnClick()
	{
		FireOffKnightEffect();
	}

	public void FireOffKnightEffect()
	{
		if(m_HasBeenPressed)
		{
			return;
		}
		m_HasBeenPressed = true;
		if(m_KnightEffect != null)
		{
			m_KnightEffect.Play();
		}
		StartCoroutine(FinishAfterEffect());
	}

	IEnumerator FinishAfterEffect()
	{
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(m_EffectDuration));
		m_MultiplayerZone.OnKnightEffectFinished(this);
		FinishImmediately();
	}

	public void FinishImmediately()
	{
		gameObject.SetActive(false);
	}
}
