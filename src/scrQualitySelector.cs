/*
 * In Awake, static-batches combineNodes under combineRoot. In Start, it pushes four QualityLevel
 * presets into JALVIBEXQuality and applies them. It can then swap expensive shaders and cut
 * particle emission under the searched hierarchies. OnEnable reapplies only the quality presets,
 * and only when doOnEnable is set. Unity calls OnEnable before Start, so with doOnEnable the
 * presets are applied twice when the object loads.
 */
using UnityEngine;

public class scrQualitySelector : MonoBehaviour {

    public QualityLevel low;
    public QualityLevel medium;
    public QualityLevel high = QualityLevel.Fastest;
    public QualityLevel ultra = QualityLevel.Fantastic;
	
	public bool m_SetQuality = true;

    public bool removeTerrainMask = false;
    public bool removeBumpSpecColour = false;
	public bool reduceParticleCounts = false;
	
	public GameObject[] searchNodesShaders;
	public GameObject[] searchNodesParticles;

	public GameObject combineRoot;
	
	public GameObject[] combineNodes;

    // Use this for initialization
	
	void Awake () 
	{	
		// Batching needs both a root and at least one node.
		if (combineRoot != null && combineNodes.Length > 0)
			StaticBatchingUtility.Combine(combineNodes, combineRoot);
	}
	
    private void RemoveShaders()
    {
        if (removeTerrainMask)
        {
            Shader maskedLow = Shader.Find("Mobile/Terrain Lightmapped 2 Decals");
            Shader unmaskedLow = Shader.Find("Mobile/Terrain Lightmapped 1 Decal");

            foreach (GameObject node in searchNodesShaders)
            {
                Renderer[] _renderers = node.GetComponentsInChildren<Renderer>(true);

                foreach (Renderer renderer in _renderers)
                {
                    // The terrain swap checks only each renderer's first shared material, and
                    // changing it alters that material for every renderer using it.
                    if (renderer.sharedMaterial.shader == maskedLow)
                        renderer.sharedMaterial.shader = unmaskedLow;
                }
            }
        }
		
		if (removeBumpSpecColour)
		{
			Shader brdfShader = Shader.Find("Mobile/BRDFLit (Supports Backlight)");
			Shader bumpSpec = Shader.Find("Mobile/Bumped Specular (1 Directional Light)");
			Shader vertLitShader = Shader.Find("Mobile/VertexLit");
			
			foreach (GameObject node in searchNodesShaders)
            {
                Renderer[] _renderers = node.GetComponentsInChildren<Renderer>(true);

                foreach(Renderer renderer in _renderers)
				{
					foreach(Material myMat in renderer.sharedMaterials)
					{
						if (myMat != null)
						{
							// The two tests run in sequence on the same material, so a BRDF
							// material already swapped to vertLitShader is not swapped a second
							// time unless that shader is also bumpSpec.
							if (myMat.shader == brdfShader)
							{
								Debug.Log("Removed BRDF shader");
								myMat.shader = vertLitShader;
							}
							
							if (myMat.shader == bumpSpec)
							{
								myMat.shader = vertLitShader;
							}
						}
					}
				}
            }
		}
    }
	
	private void ReduceParticles()
	{
		if (reduceParticleCounts)
		{
			foreach (GameObject node in searchNodesParticles)
            {
                ParticleEmitter[] emitters = node.GetComponentsInChildren<ParticleEmitter>(true);

                foreach (ParticleEmitter emitter in emitters)
				{
					// Both emission bounds drop to a quarter, so min 8 and max 12 become 2 and 3.
					emitter.minEmission *= 0.25f;
					emitter.maxEmission *= 0.25f;
				}
			}
		}
	}
	
	void Start()
	{
		DoSettings();
		RemoveShaders();
		ReduceParticles();
	}
	
	public bool doOnEnable;
	
	void OnEnable()
	{
		if (doOnEnable)
		{
			DoSettings();
		}
	}
	
	/// <summary>
	/// Runs only when m_SetQuality is set; the presets are copied into static fields before
	/// ApplySettings.
	/// </summary>
	private void DoSettings()
	{
		if (m_SetQuality)
		{
        	JALVIBEXQuality.m_Low = low;
        	JALVIBEXQuality.m_Medium = medium;
        	JALVIBEXQuality.m_High = high;
			JALVIBEXQuality.m_UltraHigh = ultra;
        	JALVIBEXQuality.ApplySettings(false);
		}
	}
}
