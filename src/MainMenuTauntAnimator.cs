/*
 * Runs an endless coroutine that makes the shaman and the dragon taunt in turn. After a random
 * pause one of them plays a random taunt, then after a shorter random gap the other does, and the
 * order flips each round. Each taunt crossfades in and queues the idle clip, so the character
 * returns to idle afterwards.
 */
using UnityEngine;
using System.Collections;

public class MainMenuTauntAnimator : MonoBehaviour {
	public	GameObject			m_Shaman			= null;
	public	AnimationClip		m_ShamanIdle		= null;
	public	AnimationClip[]		m_ShamanTaunts		= null;
	
	public	GameObject			m_Dragon			= null;
	public	AnimationClip		m_DragonIdle		= null;
	public	AnimationClip[]		m_DragonTaunts		= null;
	
	public	float				m_TauntDelayMin		= 0;
	public	float				m_TauntDelayRange	= 0;
	public	float				m_TauntSeparation	= 0;
	
	bool	m_ShamanFirst		= false;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(DoTaunts());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// If the shaman is null, the dragon fills both slots in a round; an empty taunt array would
	/// give index -1 and throw.
	/// </summary>
	IEnumerator DoTaunts() {
		while(true) {
			// Each round waits m_TauntDelayMin plus up to m_TauntDelayRange seconds.
			yield return new WaitForSeconds(m_TauntDelayMin + (Random.value * m_TauntDelayRange));
			
			if(m_ShamanFirst && m_Shaman != null) {
				// Random.value can be exactly 1, making value times Length equal Length; the clamp
				// maps that to the last index (with 3 taunts, 3 becomes 2).
				m_Shaman.animation.CrossFade(m_ShamanTaunts[Mathf.Clamp((int)(Random.value * m_ShamanTaunts.Length),0,m_ShamanTaunts.Length-1)].name);
				m_Shaman.animation.CrossFadeQueued(m_ShamanIdle.name);
			}
			else if(m_Dragon != null) {
				m_Dragon.animation.CrossFade(m_DragonTaunts[Mathf.Clamp((int)(Random.value * m_DragonTaunts.Length),0,m_DragonTaunts.Length-1)].name);
				m_Dragon.animation.CrossFadeQueued(m_DragonIdle.name);
			}
			
			// The gap between the two taunts is one second plus up to m_TauntSeparation.
			yield return new WaitForSeconds(1.0f + (Random.value * m_TauntSeparation));
			
			if(!m_ShamanFirst && m_Shaman != null) {
				m_Shaman.animation.CrossFade(m_ShamanTaunts[Mathf.Clamp((int)(Random.value * m_ShamanTaunts.Length),0,m_ShamanTaunts.Length-1)].name);
				m_Shaman.animation.CrossFadeQueued(m_ShamanIdle.name);
			}
			else if(m_Dragon != null) {
				m_Dragon.animation.CrossFade(m_DragonTaunts[Mathf.Clamp((int)(Random.value * m_DragonTaunts.Length),0,m_DragonTaunts.Length-1)].name);
				m_Dragon.animation.CrossFadeQueued(m_DragonIdle.name);
			}
			
			m_ShamanFirst = !m_ShamanFirst;
		}
	}
}
