/*
 * Keeps a fixed pool of copies of one scrParticleEffect and hands them out in turn. Start picks
 * the pool size and a stagger index from FrameStaggerManager. Update then builds the pool,
 * deactivated, on the one frame in its 0 to 3 cycle that matches that index.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class scrParticleEffectManager : MonoBehaviour {

	public scrParticleEffect[] particlePool;
	public scrParticleEffect particle;
	public int poolSize;
	protected int idx= 0;

    // Determines whether to override the final pool size on devices classified as slower by the game
    public int crapDevicePoolSize = -1;
    public bool buildPool = true;

    protected bool init = true;

    //Adds support for using an instantiated copy of the prefab
    public bool m_IsPrefabInScene;

    private int m_StaggerFrame;
    private int m_CurrentFrame;

	// Use this for initialization
	void Start () {
        // Shrink the pool below the high quality level
        if (JALVIBEXQuality.CurrentQualityLevel < JALVIBEXQualityLevel.High && crapDevicePoolSize > -1)
        {
            // Below High quality, a non-negative crapDevicePoolSize replaces poolSize; the default
            // -1 leaves it unchanged.
            poolSize = crapDevicePoolSize;
        }

        if (!FrameStaggerManager.m_Manager.ContainsClass(typeof(scrParticleEffectManager)))
        {
            FrameStaggerManager.m_Manager.RegisterClass(typeof(scrParticleEffectManager), 0, 3, 1);
        }

        m_StaggerFrame = FrameStaggerManager.m_Manager.GetStaggeredIndex(typeof(scrParticleEffectManager));
    }

    void Update()
    {
        if (init)
        {
            // Init runs only on the Update where the counter, cycling 0, 1, 2, 3, equals the
            // stagger index; for example, index 2 builds on the third Update.
            if (m_CurrentFrame == m_StaggerFrame)
            {
                Init();
                init = false;
            }
            m_CurrentFrame++;
            if (m_CurrentFrame > 3)
            {
                m_CurrentFrame = 0;
            }
        }
    }
    
	public void Init() {
        // With buildPool off or poolSize 0, the existing particlePool is kept and only
        // deactivated; otherwise any old pool objects are destroyed first.
        if (buildPool && poolSize > 0)
        {
            if (particlePool != null)
            {
                foreach (scrParticleEffect item in particlePool)
                {
                    Destroy(item.gameObject);
                }
            }

            particlePool = new scrParticleEffect[poolSize];

            // The first poolSize-1 slots are new copies; the last is either the scene object
            // itself, when m_IsPrefabInScene is set, or one more copy.
            for (int i = 0; i < poolSize - 1; i++)
            {
                particlePool[i] = Instantiate(particle) as scrParticleEffect;
                particlePool[i].transform.parent = transform;
            }

            if (m_IsPrefabInScene)
            {
                particlePool[poolSize - 1] = particle.GetComponent<scrParticleEffect>();
                particlePool[poolSize - 1].transform.parent = transform;
                particlePool[poolSize - 1].gameObject.SetActiveRecursively(true);
            }
            else
            {
                particlePool[poolSize - 1] = Instantiate(particle) as scrParticleEffect;
                particlePool[poolSize - 1].transform.parent = transform;
                particlePool[poolSize - 1].gameObject.SetActiveRecursively(true);
            }
        }

        DeactivateAll();
	}
	
	public void DeactivateAll () {
		foreach (scrParticleEffect item in particlePool) {
			item.Init();
			item.gameObject.SetActiveRecursively(false);
		}
		idx= 0;
	}
	
	/// <summary>
	/// Hands out slots round-robin without checking whether one is still playing: with 3 slots,
	/// calls return 0, 1, 2 and then 0 again, restarting the oldest. Returns null for an empty
	/// pool.
	/// </summary>
	public scrParticleEffect GetFreeEffect () {
		if(particlePool.Length > 0) {
			scrParticleEffect effect =  particlePool[idx];
			
			effect.Init();
			effect.gameObject.SetActiveRecursively(true);
			
			idx++;
			if(idx >= particlePool.Length) {
				idx= 0;
			}
			return effect;
		} else {
			return null;
		}
	}
}
