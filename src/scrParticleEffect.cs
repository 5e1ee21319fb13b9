/*
 * Plays a timed effect: after a trigger, each Update advances a ticker by the game clock's delta.
 * It fires one-shot emitters, sound clips, ground splatters and prop objects once their delays
 * pass, and it starts and then stops timed emitters and props after their lengths. A fired entry
 * is marked by negating its delay, and later its length, so the arrays also hold the effect's
 * state. When nothing is left pending, the ticker drops to 0 and every value is negated back. Init
 * restores those signs and the transform so a pooled copy can restart clean.
 */
using System;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class scrParticleEffect : MonoBehaviour {

	public ParticleEmitter[] emittersOneShot;
	public float[] emittersOneShotDelay;

	public ParticleEmitter[] emittersTimed;
	public float[] emittersTimedDelay, emittersTimedLength;

	public scrGroundSplatter[] groundSplatters;
	public float[] groundSplattersDelay;
	public bool[] groundSplattersPersist;//do they persist after disabling
	
	public GameObject[] propObjects;
	public float[] propObjectsDelay;
	public float[] propObjectsLength;

	public scrAudioMute sfx;
	public int[] sfxIndex;
	public float[] sfxDelay;
	
	public bool activateOnEnable;
	public bool cameraShake;
	public bool useWorldPosition= false;
	/// <summary>
	/// Setting target clears the fixed position, and setting targetPos clears the target, so only
	/// one of them is ever in force.
	/// </summary>
	public Transform target {
		set{
			_target= value;
			_targetPos= Vector3.zero;
		}
	} 
	public Vector3 targetPos {
		set{
			_targetPos= value;
			_target= null;
		}
	}
	protected Transform _target= null;
	protected Vector3 _targetPos= Vector3.zero;
	protected scrTimeKeeper sTK;
	/// <summary>
	/// Seconds since the trigger on the scrTimeKeeper clock; 0 means idle, and Update does nothing
	/// until it is positive.
	/// </summary>
	protected float ticker = 0f;
	protected int progress = 0;

	/// <summary>
	/// Captured in Awake or the first Init, then added to the target or fixed position so the
	/// authored offset is kept.
	/// </summary>
	protected Vector3 offset; //the position of the object relative to the target's root
	protected Vector3 startScale, startEuler;
    protected GameObject callingObject;
    public LayerMask splatLayers;
    protected bool initialised = false;
    public bool usesObjectPoolManager_Unspawn = false;
    public bool bGroundSplatterUseOrientation = false;
	
	public void TriggerEffectDelayed (GameObject go, float delay) {
		StartCoroutine(_TriggerEffectDelayed(go, delay));
	}
	/// <summary>
	/// WaitForSeconds waits in Unity's scaled time, not on the scrTimeKeeper clock that drives the
	/// effect once it has started.
	/// </summary>
	private IEnumerator _TriggerEffectDelayed (GameObject go, float delay) {
		yield return new WaitForSeconds(delay);
		TriggerEffect(go);
	}
	public void TriggerEffect (GameObject go) {
		if(sTK== null) sTK= scrTimeKeeper.Instance;
		// Only an idle effect is restarted; triggering a running one keeps its ticker, so entries
		// that already fired don't repeat. Seeding with the frame delta, or with 0.0001 when a
		// pause makes that delta 0, makes the ticker positive so Update starts running the effect.
		if(ticker== 0f) {
			ticker= sTK.f_deltaTime;
			if(ticker== 0f) ticker= 0.0001f;
		}
		// With no target and no world position, the effect is placed once at the fixed point plus
		// its offset; a target is tracked every Update instead.
		if(!useWorldPosition && _target== null) transform.position= _targetPos+ offset;
		callingObject = go;
		if(cameraShake) {
		}
	}
	
	void Awake () {
		sTK= scrTimeKeeper.Instance;
		offset= transform.localPosition;
		startEuler= transform.localEulerAngles;
		startScale= transform.localScale;
        initialised = true;
	}
	void OnEnable () {
		if(activateOnEnable) TriggerEffect(gameObject);
	}
	
	void Update () {
		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.Space)) TriggerEffect(gameObject);
		
		if(ticker> 0f) {
			if(_target!= null && !useWorldPosition) {
				// Follows the centre of the target's collider bounds if it has one, else its
				// pivot, and copies the target's world rotation.
				if(_target.collider != null) {
					transform.position = _target.collider.bounds.center + offset;
				} else {
					transform.position = _target.position + offset;
				}
				transform.eulerAngles = _target.eulerAngles;	
			}
			
			// Any entry still waiting or running clears this; if it survives every loop, the
			// effect ends this frame.
			bool finishedEffect = true;
			for(int i=0; i<emittersOneShotDelay.Length; i++) {
				if(emittersOneShotDelay[i]>= 0f) {
					if(ticker> emittersOneShotDelay[i]) {
						// Negating marks the entry as fired: 0.3 becomes -0.3 and fails the >= 0
						// test from then on.
						emittersOneShotDelay[i]*= -1;
						emittersOneShot[i].gameObject.SetActiveRecursively(true);
						emittersOneShot[i].Emit();
					}
					finishedEffect = false;
				}
			}
            if (sfx != null) {
                for (int i = 0; i < sfxDelay.Length; i++) {
                    if (sfxDelay[i] >= 0f) {
                        if (ticker > sfxDelay[i]) {
                            sfxDelay[i] *= -1;
                            sfx.PlaySFX(sfxIndex[i]);
                        }
                        finishedEffect = false;
                    }
                }
            }
			for(int i=0; i<emittersTimedDelay.Length; i++) {
				if(emittersTimedDelay[i]>= 0f) {
					if(ticker> emittersTimedDelay[i]) {
						emittersTimedDelay[i]*= -1;
						emittersTimed[i].gameObject.SetActiveRecursively(true);
						emittersTimed[i].emit = true;
					}
					finishedEffect = false;
				}
				
				else if(emittersTimedLength[i]>= 0f) {
					// The negated delay gives the start time back: a delay of 0.5 and a length of
					// 1.0 emit from ticker 0.5 until -(-0.5) + 1.0 = 1.5.
					if(ticker> (-emittersTimedDelay[i]+ emittersTimedLength[i])) {
						emittersTimedLength[i]*= -1;
						emittersTimed[i].emit = false;
					}
					finishedEffect = false;
				}
			}
			
			if(callingObject != null) {
				for(int i=0; i<groundSplattersDelay.Length; i++) {
					if(groundSplattersDelay[i]>= 0f) finishedEffect = false;
					if(groundSplattersDelay[i]>= 0f && ticker> groundSplattersDelay[i]) {
                        // A splatter shows only when the caller's layer bit is set in splatLayers;
                        // for example, layer 9 needs bit 512. Otherwise the splatter is reset and
                        // marked fired without being seen.
                        if (callingObject == null || (splatLayers.value & 1 << callingObject.layer)== 0)
                        {
							groundSplatters[i].Init();
                            groundSplattersDelay[i] *= -1;
						}
                        else
                        {
                            if (bGroundSplatterUseOrientation)
                            {
                                groundSplattersDelay[i] *= -1;
                                // Persisting splatters are copies that stay behind with
                                // destroyOnDeath set, while the template is reset for reuse;
                                // otherwise the template itself is shown.
                                if (groundSplattersPersist[i])
                                {
                                    //instantiate the object and disable it on death
                                    scrGroundSplatter splatDplicate = Instantiate(groundSplatters[i]) as scrGroundSplatter;

                                    if (callingObject != null)
                                    {
                                        splatDplicate.transform.parent = callingObject.transform;
                                    }

                                    splatDplicate.transform.position = transform.position;
                                    splatDplicate.transform.rotation = transform.rotation;
                                    splatDplicate.destroyOnDeath = true;
                                    splatDplicate.DoSplatter();

                                    groundSplatters[i].Init();
                                }
                                else
                                {
                                    //reuse the same one
                                    groundSplatters[i].gameObject.active = true;
                                    groundSplatters[i].Init();
                                    groundSplatters[i].DoSplatter();
                                }
                            }
                            else
                            {
                                RaycastHit hit= new RaycastHit();
								// Probes straight down from 2 units above for 5 units, so ground
								// from 2 above to 3 below the effect is found, on the two layers
								// in the fixed mask only.
								if(Physics.Raycast(transform.position+new Vector3(0,2f,0), -Vector3.up, out hit, 5f, (1<<11)+(1<<17))) {
									groundSplattersDelay[i]*= -1f;
									if(groundSplattersPersist[i]) {
										//instantiate the object and disable it on death
										scrGroundSplatter splatDplicate = Instantiate(groundSplatters[i]) as scrGroundSplatter;
										splatDplicate.transform.parent = hit.transform;
										splatDplicate.transform.position = hit.point;
										splatDplicate.destroyOnDeath = true;
										splatDplicate.DoSplatter();
										
										groundSplatters[i].Init();
									} else {
										//resuse the same one
										groundSplatters[i].gameObject.active = true;
										groundSplatters[i].transform.position = hit.point;
										groundSplatters[i].DoSplatter();
									}
								} else {
									//out of range
									groundSplattersDelay[i]*= -1f;
									groundSplatters[i].Init();
								}
							}
							finishedEffect = false;
						}
					}
				}
			}
			
			for(int i=0; i<propObjectsDelay.Length; i++) {
				if(propObjectsDelay[i]>= 0f) {
					if(ticker> propObjectsDelay[i]) {
						propObjectsDelay[i]*= -1;
						propObjects[i].gameObject.SetActiveRecursively(true);
					}
					finishedEffect = false;
				}
				
				else if(propObjectsLength[i]>= 0f) {
					if(ticker> (-propObjectsDelay[i]+ propObjectsLength[i])) {
						propObjectsLength[i]*= -1;
						propObjects[i].gameObject.SetActiveRecursively(false);
					}
					finishedEffect = false;
				}
			}
					
			// Advances on the scrTimeKeeper delta, so a running effect freezes while the game is
			// paused.
			ticker+= sTK.f_deltaTime;
			
			if(finishedEffect) {
				ticker= 0f;
				// Negating every array turns the fired values back into the authored delays and
				// lengths for the next trigger.
				for(int i=0; i<emittersOneShotDelay.Length; i++) {
					emittersOneShotDelay[i]*= -1f;
				}
				for(int i=0; i<emittersTimedDelay.Length; i++) {
					emittersTimedDelay[i]*= -1f;
				}
				for(int i=0; i<emittersTimedLength.Length; i++) {
					emittersTimedLength[i]*= -1f;
				}
				for(int i=0; i<groundSplattersDelay.Length; i++) {
					if(groundSplattersDelay[i]< 0f) groundSplattersDelay[i]*= -1f;
				}
				for(int i=0; i<propObjectsDelay.Length; i++) {
					propObjectsDelay[i]*= -1f;
				}
				for(int i=0; i<propObjectsLength.Length; i++) {
					propObjectsLength[i]*= -1f;
				}
				for(int i=0; i<sfxDelay.Length; i++) {
					sfxDelay[i]*= -1f;
				}
                if(usesObjectPoolManager_Unspawn)
                {
                    // Finished effects flagged for ObjectPoolManager are handed back through
                    // Unspawn.
                    ObjectPoolManager.Unspawn(gameObject);
                }
			}
		}
	}
	
	/// <summary>
	/// Returns the effect to its authored state from any point: the transform is restored, the
	/// ticker is zeroed and each fired (negative) value is flipped back. Along the way, running
	/// timed emitters are stopped, shown props are hidden and used splatters are reset.
	/// GetFreeEffect in the manager calls this before each reuse.
	/// </summary>
	public void Init () {
		_target = null;
		_targetPos= Vector3.zero;
        if (initialised)
        {
            transform.localScale = startScale;
            transform.localPosition = offset;
            transform.localEulerAngles = startEuler;
        }
        else
        {
            startScale = transform.localScale;
            offset = transform.localPosition;
            startEuler = transform.localEulerAngles;
        }
        initialised = true;
        
        ticker = 0f;
		
		for(int i=0; i<emittersOneShotDelay.Length; i++) {
			if(emittersOneShotDelay[i]<0) {
				emittersOneShotDelay[i]*= -1;
			}
		}
		for(int i=0; i<emittersTimedDelay.Length; i++) {
			if(emittersTimedDelay[i]<0) {
				emittersTimedDelay[i]*= -1;
				emittersTimed[i].emit = false;
			}
		}
		for(int i=0; i<emittersTimedLength.Length; i++) {
			if(emittersTimedLength[i]<0) {
				emittersTimedLength[i]*= -1;
			}
		}
		for(int i=0; i<groundSplattersDelay.Length; i++) {
			if(groundSplattersDelay[i]<0) {
				groundSplattersDelay[i]*= -1;
				groundSplatters[i].Init();
			}
		}
		for(int i=0; i<propObjectsDelay.Length; i++) {
			if(propObjectsDelay[i]<0) {
				propObjectsDelay[i]*= -1;
				propObjects[i].gameObject.SetActiveRecursively(false);
			}
		}
		for(int i=0; i<propObjectsLength.Length; i++) {
			if(propObjectsLength[i]<0) {
				propObjectsLength[i]*= -1;
			}
		}
		for(int i=0; i<sfxDelay.Length; i++) {
			if(sfxDelay[i]<0) {
				sfxDelay[i]*= -1;
			}
		}
	}
}
