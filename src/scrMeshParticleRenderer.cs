/*
 * Replaces each legacy emitter particle with a pooled copy of a mesh object that has a rigidbody.
 * Awake builds the pool through Init. Each LateUpdate copies every particle's position, size and
 * velocities onto the next pool entries in round-robin order, then clears the emitter. It then
 * counts down each entry's lifetime and hides the entry when the time runs out.
 */
using UnityEngine;

/*
 * 	=======================================================================
 * 	 						scrMeshParticleRenderer
 *  This is a simple little script for swapping out particles with 
 * 	game objects of your choosing.
 * =======================================================================
 */
public class scrMeshParticleRenderer : MonoBehaviour 
{
	
	protected bool init = true;
	protected ParticleEmitter pe;
	public GameObject mesh;
	public int poolCount;
	protected GameObject[] meshes;
	protected float[] energies;
	protected int idx;
	
	public bool m_IsPrefabInScene;
	
	protected bool alive;
	protected scrTimeKeeper sTK;
	
	// LODs
	private int m_StaggerFrame = 0;
	private int m_CurrentFrame;
	
	void Awake()
	{
		sTK = scrTimeKeeper.Instance;
		pe = this.GetComponent<ParticleEmitter>();

		Init();
	}

	// Initialize the custom particle
	public void Init()
	{
		meshes = new GameObject[poolCount];
		energies = new float[poolCount];
		
		if (poolCount > 0)
		{
			// All but the last slot get instantiated copies; the last slot is filled below with
			// either the scene object itself or one more copy.
			for (int i = 0; i < poolCount - 1; i++) 
			{
                meshes[i] = Instantiate(mesh) as GameObject;
				meshes[i].SetActiveRecursively(false);
				meshes[i].transform.parent = this.transform;
				energies[i] = 0f;
			}
			energies[poolCount - 1] = 0f;
			
			if (m_IsPrefabInScene)	// sometimes we want to use the prefab instead of a copy
			{
				meshes[poolCount - 1] = mesh;
				meshes[poolCount - 1].transform.parent = this.transform;
				meshes[poolCount - 1].SetActiveRecursively(false);
			}
			else 
			{
				meshes[poolCount - 1] = Instantiate(mesh) as GameObject;
				meshes[poolCount - 1].transform.parent = this.transform;
				meshes[poolCount - 1].SetActiveRecursively(false);
			}
		}
		idx = 0;
		init = false;
	}
	void LateUpdate()
	{
		if (pe.particleCount > 0)
		{ 
			alive = true;
			foreach (Particle p in pe.particles) 
			{
				meshes[idx].SetActiveRecursively(true);
				meshes[idx].transform.position = p.position;
				meshes[idx].transform.localScale = p.size * Vector3.one;
				meshes[idx].rigidbody.angularVelocity = Random.onUnitSphere * p.angularVelocity;
				meshes[idx].rigidbody.velocity = p.velocity;
				energies[idx] = p.startEnergy;
				// Wraps around and persists across frames, so extra particles reuse the oldest
				// entries; for example, idx 3 with a pool of 5 and 4 particles fills slots 3, 4, 0
				// and 1.
				idx++;
				if (idx >= poolCount) idx = 0;
			}
			
			if (!m_IsPrefabInScene) mesh.SetActiveRecursively(false);
			pe.ClearParticles();
		}

		// alive limits the countdown loop to frames where some entry may still have energy left.
		if (alive)
		{
			alive = false;
			for (int i = 0; i < poolCount; i++) 
			{
				if (energies[i] > 0f)
				{
					alive = true;
					energies[i] -= sTK.f_deltaTime;
					if (energies[i] <= 0f) 
					{
						meshes[i].SetActiveRecursively(false);
						meshes[i].transform.localPosition = Vector3.zero;
					}
				}
			}
		}
	}
}
