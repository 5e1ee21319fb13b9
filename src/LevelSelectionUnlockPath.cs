/*
 * Reveals the path of mesh renderers that leads to a newly unlocked level. The path can be hidden
 * by deactivating the renderers, shown at once at full alpha, or animated. The animation hides
 * everything, waits m_InitialFadeDelay, then starts one fade per renderer in array order every
 * m_WaitBetweenEachStep seconds. Each fade lasts m_FadeDurationPerStep. Alpha goes into _Color or,
 * failing that, _TintColor, and renderers with neither are left as they are.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectionUnlockPath : MonoBehaviour 
{
	public MeshRenderer[] m_MeshRenderers;
	public float m_InitialFadeDelay = 0.0f;
	int m_CurrentFadeIndex = 0;
	public float m_FadeDurationPerStep = 1.0f;
	public float m_WaitBetweenEachStep = 0.75f;
	
	public void HidePathImmediately()
	{
		foreach (MeshRenderer mr in m_MeshRenderers)
		{
			if (mr != null)
			{
				mr.gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowPathImmediately()
	{
		foreach (MeshRenderer mr in m_MeshRenderers)
		{
			if (mr != null)
			{
				mr.gameObject.SetActive(true);
				
				// Renderer.material gives this renderer its own material instance, so changing the
				// alpha does not affect other objects sharing the material.
				Color mrColour = Color.white;
				string colorProperty = "_Color";
				if (mr.material.HasProperty("_Color"))
				{
					mrColour = mr.material.GetColor("_Color");
				}
				else if (mr.material.HasProperty("_TintColor"))
				{
					mrColour = mr.material.GetColor("_TintColor");
					colorProperty = "_TintColor";
				}
				else
				{
					// A material with neither property stays active with its color unchanged.
					continue;
				}
				mrColour.a = 1.0f;
				mr.material.SetColor(colorProperty, mrColour);
			}
		}
	}
	
	public void ShowPathAnimation()
	{
		HidePathImmediately();
		m_CurrentFadeIndex = 0;
		StartCoroutine(ShowPathAnimationCoroutine());
	}
	
	IEnumerator ShowPathAnimationCoroutine()
	{
		// The initial delay uses real time, but the gap between steps adds up the scaled
		// Time.deltaTime.
		yield return HelperFunctions.WaitForSecondsRealtime(m_InitialFadeDelay);
		
		// Starting at the full wait makes the first fade begin right after the delay. Example:
		// with a wait of 0.75 and three renderers, fades start at about 0, 0.75 and 1.5 seconds.
		float timeWaited = m_WaitBetweenEachStep;
		
		while(true)
		{
			if (timeWaited >= m_WaitBetweenEachStep)
			{
				if (m_MeshRenderers.Length > m_CurrentFadeIndex)
				{
					// Each fade runs as its own coroutine, so fades overlap when the duration is
					// longer than the wait, as with the defaults of 1.0 and 0.75.
					StartCoroutine(FadeMeshRendererIn(m_MeshRenderers[m_CurrentFadeIndex], m_FadeDurationPerStep));
					m_CurrentFadeIndex ++;
					if (m_MeshRenderers.Length <= m_CurrentFadeIndex)
						break;
					timeWaited = 0.0f;
				}
				else
				{
					break;
				}
			}
			else
			{
				timeWaited += Time.deltaTime;
			}
			yield return null;
		}
	}
	
	IEnumerator FadeMeshRendererIn(MeshRenderer a_MeshRenderer, float a_Duration)
	{
		if (a_MeshRenderer != null)
		{
			Material mat = a_MeshRenderer.material;
			Color color = Color.white;
			string colorProperty = "_Color";
			if (mat.HasProperty("_Color"))
			{
				color = mat.GetColor("_Color");
			}
			else if (mat.HasProperty("_TintColor"))
			{
				color = mat.GetColor("_TintColor");
				colorProperty = "_TintColor";
			}
			else
			{
				yield break;
			}
			
			// The alpha is set to zero before activating, so the object never shows opaque for a
			// frame.
			color.a = 0.0f;
			mat.SetColor(colorProperty, color);
			a_MeshRenderer.gameObject.SetActive(true);
			
			float timeElapsed = 0.0f;
			float percentComplete = 0.0f;
			while(timeElapsed < a_Duration)
			{
				percentComplete = timeElapsed / a_Duration;
				color.a = percentComplete;
				mat.SetColor(colorProperty, color);
				timeElapsed += Time.deltaTime;
				yield return null;
			}
			// Setting the alpha explicitly makes it end at exactly 1, even when the last frame
			// overshoots or the duration is zero or less.
			color.a = 1.0f;
			mat.SetColor(colorProperty, color);
		}
	}
}
