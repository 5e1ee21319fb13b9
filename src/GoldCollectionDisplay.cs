using UnityEngine;
using System.Collections;

// The gold burst over a province after mining: shown by the replay, tapped (or fired) to collect.
public class GoldCollectionDisplay : MonoBehaviour
{
	[HideInInspector]
	public MultiplayerZone m_MultiplayerZone;
	public ParticleSystem m_ParticleEffect;
	public float m_EffectDuration = 1.0f;

	private bool m_HasBeenPressed;

	public bool HasBeenPressed
	{
		get { return m_HasBeenPressed; }
	}

	public void Show()
	{
		m_HasBeenPressed = false;
		gameObject.SetActive(true);
	}

	void OnClick()
	{
		FireOffParticleEffect();
	}

	public void FireOffParticleEffect()
	{
		if(m_HasBeenPressed)
		{
			return;
		}
		m_HasBeenPressed = true;
		if(m_ParticleEffect != null)
		{
			m_ParticleEffect.Play();
		}
		StartCoroutine(FinishAfterEffect());
	}

	IEnumerator FinishAfterEffect()
	{
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(m_EffectDuration));
		m_MultiplayerZone.OnGoldBurstFinished(this);
		FinishImmediately();
	}

	public void FinishImmediately()
	{
		gameObject.SetActive(false);
	}
}
