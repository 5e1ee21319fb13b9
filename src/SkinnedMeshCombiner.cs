/*
 * Merges each single-submesh SkinnedMeshRenderer under combineRoots into one SkinnedMeshRenderer
 * added to this object. Meshes are combined with bones concatenated and bone indices offset, and
 * textures are packed into an atlas with UVs remapped per source mesh. A copy of combineMaterial
 * holding the atlas is assigned, then the source renderers are destroyed. Weights, bones,
 * textures, vertex counts and combine instances are all built in the same renderer order, which
 * the UV pass depends on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour
{
	public GameObject[] combineRoots;
	
	public bool combineOnStart;
	
	public Material combineMaterial;
	
	// Start is called just before any of the Update methods is called the first time.
	void Start()
	{
		if (combineOnStart)
		{
			CombineMeshes();
		}
	}
		
	public void CombineMeshes()
	{
		float startTime = Time.timeSinceLevelLoad;
		
		//first count texture count + combineInstance count. then fill an array with them..
		
		ArrayList meshRendererList = new ArrayList();
		
		foreach (GameObject combineRoot in combineRoots)
		{
			meshRendererList.AddRange(combineRoot.GetComponentsInChildren<SkinnedMeshRenderer>(true));
		}
		
		
		Debug.Log("Found SMR: " + meshRendererList.Count);
		
		ArrayList filteredMeshList = new ArrayList();
		
		foreach(SkinnedMeshRenderer renderer in meshRendererList)
		{
			// Keeping only single-submesh renderers gives one texture per mesh and makes
			// numSubMeshes equal the renderer count, so vertexCount has one slot per renderer.
			if (renderer.sharedMesh.subMeshCount == 1)
			{
				filteredMeshList.Add(renderer);
			}
		}
		
		SkinnedMeshRenderer[] meshRenderers = new SkinnedMeshRenderer[filteredMeshList.Count]; 
		filteredMeshList.CopyTo(meshRenderers);
		
		List<Transform> combinedTransforms = new List<Transform>();
		List<BoneWeight> combinedWeights = new List<BoneWeight>();
		List<CombineInstance> combined = new List<CombineInstance>();
		List<Texture2D> thisAtlasTextures = new List<Texture2D>();

		int numSubMeshes = 0;
		foreach (SkinnedMeshRenderer smr in meshRenderers)
			numSubMeshes += smr.sharedMesh.subMeshCount;
		Debug.Log("Found SubMeshes: " + numSubMeshes );
		
		int[] vertexCount = new int[numSubMeshes];
		int boneOffset = 0;
		for (int i = 0; i < meshRenderers.Length; i++)
		{
			SkinnedMeshRenderer smr = meshRenderers[i];
			foreach(BoneWeight bw in smr.sharedMesh.boneWeights)
			{
				BoneWeight bWeight = bw;
				// Bone indices are shifted past earlier renderers' bones: if the first has 20
				// bones, the second renderer's index 3 becomes 23 in the combined bone array.
				bWeight.boneIndex0 += boneOffset;
				bWeight.boneIndex1 += boneOffset;
				bWeight.boneIndex2 += boneOffset;
				bWeight.boneIndex3 += boneOffset;
				combinedWeights.Add(bWeight);
			}
			
			
			boneOffset += smr.bones.Length;
			
			foreach(Transform bone in smr.bones)
			{
				combinedTransforms.Add(bone);
			}

			if (smr.sharedMaterial.mainTexture != null)
				thisAtlasTextures.Add(smr.sharedMaterial.mainTexture as Texture2D);
			else
				thisAtlasTextures.Add(Texture2D.whiteTexture);

			CombineInstance ci = new CombineInstance();
			ci.mesh = smr.sharedMesh;
			vertexCount[i] = ci.mesh.vertexCount;
			// Places each mesh in this object's local space, since the combined renderer lives on
			// this transform.
			ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
			combined.Add(ci);
		}
		
		List<Matrix4x4> bindPoses = new List<Matrix4x4>();
		for (int i = 0; i < combinedTransforms.Count; ++i)
		{
			// Each bind pose is taken from the bone's current transform relative to this object,
			// in the same order as combinedTransforms.
			bindPoses.Add( combinedTransforms[i].worldToLocalMatrix * transform.localToWorldMatrix );
		}
		
		SkinnedMeshRenderer r = transform.gameObject.AddComponent<SkinnedMeshRenderer>();
		r.sharedMesh = new Mesh();
		// Submeshes are merged and matrices applied, giving one submesh whose vertices are
		// appended in renderer order.
		r.sharedMesh.CombineMeshes(combined.ToArray(), true, true);

		//now make uvs..
		Texture2D thisAtlasTexture = new Texture2D(128, 128);
		int resolution = 2048;

		if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
			resolution = 1024;
		else if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
			resolution = 512;

		Rect[] uvsArray = thisAtlasTexture.PackTextures(thisAtlasTextures.ToArray(), 0 , resolution, false);
		
		//go through uvs and offset
		Vector2[] oldVector = r.sharedMesh.uv;

		Vector2[] newVector = new Vector2[oldVector.Length];

		int currentIndex = 0;
		int currentIndexMax = 0;

		for (int i = 0; i < newVector.Length; i++)
		{
			newVector[i].x = Mathf.Lerp(uvsArray[currentIndex].xMin, uvsArray[currentIndex].xMax, oldVector[i].x);
			newVector[i].y = Mathf.Lerp(uvsArray[currentIndex].yMin, uvsArray[currentIndex].yMax, oldVector[i].y);
	
			// Moves to the next rect after a mesh's last vertex: with counts {100, 50}, at i = 99
			// the test 99 >= 100 + 0 - 1 holds, so currentIndexMax becomes 100 and indices
			// 100..149 use rect 1.
			if (i >= vertexCount[currentIndex] + currentIndexMax - 1)
			{
				currentIndexMax += vertexCount[currentIndex];
				currentIndex++;
			}
		}
		
		//assign texture here
		thisAtlasTexture.filterMode =FilterMode.Trilinear;
		thisAtlasTexture.anisoLevel = 3;
        thisAtlasTexture.wrapMode = TextureWrapMode.Repeat;
		
		// A new material copy keeps the combineMaterial asset itself unchanged.
		Material tempMaterial = new Material(combineMaterial);
		
		tempMaterial.mainTexture = thisAtlasTexture;
		
		//assign uvs here
		r.sharedMesh.uv = newVector;
		r.sharedMaterial = tempMaterial;
		// Bones, weights and bind poses all follow the same renderer order as the merged vertices,
		// which keeps the indices from the offset step pointing at the right transforms.
		r.bones = combinedTransforms.ToArray();
		r.sharedMesh.boneWeights = combinedWeights.ToArray();
		r.sharedMesh.bindposes = bindPoses.ToArray();
		r.sharedMesh.RecalculateBounds();
		
		for (int i = 0; i < meshRenderers.Length; ++i)
		{
			SkinnedMeshRenderer smr = meshRenderers[i];
			// Only the renderer components are destroyed; their GameObjects and bone transforms
			// remain and drive the combined renderer.
			Destroy(smr);
		}
		Debug.Log("SK Combiner took: " + (Time.timeSinceLevelLoad - startTime).ToString() + " secs");
	    Debug.Log("Shader: "+ r.sharedMaterial.shader.name);
	}
}
