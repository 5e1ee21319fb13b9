/*
 * Gathers the MeshFilters under m_CombineRoots whose material uses one of a few recognised shaders
 * and has a main texture, packs those textures into one atlas, and rewrites each such mesh to
 * sample that atlas through one shared material. CloneAndAtlasMeshes makes two passes over the
 * same roots with the same filter: the first collects textures in order, the second clones each
 * mesh and remaps its UVs with the packed rect at the same position. The two passes must therefore
 * visit filters in the same order. It runs from Start when m_CombineOnStart is set, or can be
 * called directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCombiner : MonoBehaviour
{
	public GameObject[] m_CombineRoots;
	public bool m_CombineOnStart;
	public Material m_CombinedMatLow;
	public Material m_CombinedMatHigh;
	/// <summary>
	/// Set in CloneAndAtlasMeshes to the low or high material by quality level; it receives the
	/// atlas as its main texture and is assigned to every remapped renderer.
	/// </summary>
	private Material m_CombinedMat = null;

	/*
		There are certain situations where we don't want to atlas a texture together because it causes a visual change
		over the level. We can get round these by marking the gameObject with the tag "DontCombine";
	*/
	
	private Shader diffuseShader;
	private Shader vertexlitShader;
	private Shader unlitShader;
	private Shader funkyShader;
	private Shader alphaBlendShader;
	
	/// <summary>
	/// The shader fields start null and are looked up on the first call, then reused; the result is
	/// true only for an untagged filter with mesh and renderer whose material has a main texture
	/// and matches the shader set chosen by alpha.
	/// </summary>
	private bool ShouldCombineMeshFilter(MeshFilter mesh, bool alpha)
	{
		if (diffuseShader == null)
		{
			diffuseShader = Shader.Find("Diffuse");
		}
		
		if (vertexlitShader == null)
		{
			vertexlitShader = Shader.Find("VertexLit");
		}
		
		if (unlitShader == null)
		{
			unlitShader = Shader.Find("Unlit/Texture");
		}
		
		if (alphaBlendShader == null)
			alphaBlendShader = Shader.Find("Mobile/Particles/Alpha Blended");
		
		if (funkyShader == null)
		{
			funkyShader = Shader.Find("Advanced SS/Mobile/Standard/Diffuse Rim Ramp");
		}
		
		if (mesh != null && mesh.sharedMesh != null && mesh.renderer != null && mesh.gameObject.tag != "DontCombine")
		{
			if (alpha)
			{
				if (mesh.renderer.sharedMaterial.shader == alphaBlendShader && mesh.renderer.sharedMaterial.mainTexture != null)
				{
					return true;
				}
			}
			else if (mesh.renderer.sharedMaterial.shader == diffuseShader || mesh.renderer.sharedMaterial.shader == vertexlitShader || mesh.renderer.sharedMaterial.shader == funkyShader || mesh.renderer.sharedMaterial.shader == unlitShader)
			{
				if (mesh.renderer.sharedMaterial.mainTexture != null)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Upper bound on the atlas side passed to PackTextures; CloneAndAtlasMeshes lowers it to 1024
	/// at Medium or 512 at Low, and the lowered value stays on the component for later calls.
	/// </summary>
	[SerializeField]
	public int m_MaxAtlasResolution = 2048;

	void Start()
	{
		if (m_CombineOnStart)
		{
			CloneAndAtlasMeshes();
		}
	}

	public void CloneAndAtlasMeshes()
	{
		float startTime = Time.timeSinceLevelLoad;
		
		//first count texture count + combineInstance count. then fill an array with them..
		List<Texture2D> textures = new List<Texture2D>();
		List<MeshFilter> meshFilters = new List<MeshFilter>();
		List<int> vertexChount = new List<int>();

		Material myMat = null;

		foreach (GameObject combineRoot in m_CombineRoots)
		{
			MeshFilter[] mfs = combineRoot.GetComponentsInChildren<MeshFilter>(true);
			
			foreach(MeshFilter mesh in mfs)
			{
				if(ShouldCombineMeshFilter(mesh, false))
				{
					meshFilters.Add(mesh);
					// Textures are appended in visit order, so entry n here lines up with uvs[n]
					// after packing.
					textures.Add(mesh.renderer.sharedMaterial.mainTexture as Texture2D);
					if (myMat == null)
						myMat = mesh.renderer.sharedMaterial;

					vertexChount.Add(mesh.sharedMesh.vertexCount);
				}
			}
		}
		
		Texture2D texAtlas = new Texture2D(1, 1);

		if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
			m_MaxAtlasResolution = 1024;
		else if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
			m_MaxAtlasResolution = 512;
		
		// With padding 0, PackTextures grows the 1x1 texture into the atlas and returns one rect
		// per input texture, in input order and in 0..1 atlas coordinates.
		Rect[] uvs = texAtlas.PackTextures(textures.ToArray(), 0, m_MaxAtlasResolution, false);

		texAtlas.anisoLevel = 3;
		texAtlas.filterMode = FilterMode.Trilinear;
		texAtlas.wrapMode = TextureWrapMode.Repeat;
		
		//check if low quality
		if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
			m_CombinedMat = m_CombinedMatLow;
		else
			m_CombinedMat = m_CombinedMatHigh;

		m_CombinedMat.mainTexture = texAtlas;

		// Advances once per qualifying filter in the second pass, pairing the nth remapped mesh
		// with the nth packed rect.
		int atlasRefIndex = 0;
		
		Dictionary<string, Mesh> savedMeshes = new Dictionary<string, Mesh>();

		int numCombines = m_CombineRoots.Length;
		int count = 0;
		
		List<GameObject> foundMf = new List<GameObject>();

		foreach (GameObject combineRoot in m_CombineRoots)
		{	
			count++;
			MeshFilter[] mfs = combineRoot.GetComponentsInChildren<MeshFilter>(true);

			foreach(MeshFilter mesh in mfs)
			{
				if(ShouldCombineMeshFilter(mesh, false))
				{
					foundMf.Add(mesh.gameObject);
					//write over uvs..
					string clonedMEsh = "jalvibex_" + mesh.sharedMesh.name;

					Mesh newMesh;
					
					// Cloning keeps the UV rewrite off the source mesh asset, so each qualifying
					// filter gets its own copy even when several share one source mesh.
					newMesh = (Mesh)UnityEngine.Object.Instantiate( mesh.sharedMesh );
					newMesh.name = clonedMEsh;
					Vector2[] oldUvs = mesh.sharedMesh.uv;
					Vector2[] newUvs = new Vector2[oldUvs.Length];

					for (int i = 0; i < newUvs.Length; i++)
					{
						// Mathf.Lerp clamps its third argument to 0..1, so UVs outside that range
						// land on the rect edges. Example: rect xMin 0.5, xMax 0.75 and old u 0.4
						// give 0.5 + 0.25 * 0.4 = 0.6.
						newUvs[i].x = Mathf.Lerp(uvs[atlasRefIndex].xMin, uvs[atlasRefIndex].xMax, oldUvs[i].x);
						newUvs[i].y = Mathf.Lerp(uvs[atlasRefIndex].yMin, uvs[atlasRefIndex].yMax, oldUvs[i].y);
						
					}

					atlasRefIndex++;
					
					newMesh.uv = newUvs;
					
					mesh.sharedMesh = newMesh;
					
					mesh.renderer.sharedMaterial = m_CombinedMat;
				}
			}
		}

		// Frees assets nothing references any more, which may include source meshes whose filters
		// now point at clones.
		Resources.UnloadUnusedAssets();
		return;
    
	}
}
