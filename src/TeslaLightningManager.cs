/*
 * Builds chain lightning between two points from randomly chosen piece prefabs. The first instance
 * becomes the static m_Instance and later ones are destroyed. The static entry point forwards to
 * that instance and does nothing if there is none. Each call makes a new parent object under the
 * manager, lays out the pieces along it, then hands them to a TeslaLightning that destroys the
 * whole effect later.
 */
using UnityEngine;

public class TeslaLightningManager : MonoBehaviour
{
	public static TeslaLightningManager m_Instance;
	
	public GameObject[] m_LightningPieces;
	public float m_LightningLength;
	
	void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			DestroyImmediate(this.gameObject);
		}
	}
	
	public static void CreateLightning(Vector3 fromPosition, Vector3 toPosition, float lightningLifeTime)
	{
		if (m_Instance != null)
		{
			m_Instance.CreateLightningPrivate(fromPosition, toPosition, lightningLifeTime);
		}
	}
	
	void CreateLightningPrivate(Vector3 fromPosition, Vector3 toPosition, float lightningLifeTime)
	{
		GameObject lightningParent = new GameObject("LightningParent");
		TeslaLightning teslaLightning = lightningParent.AddComponent<TeslaLightning>();
		lightningParent.transform.parent = this.transform;
		float distance			= Vector3.Distance(fromPosition, toPosition);
		int numLightningPieces	= (Mathf.CeilToInt(distance / m_LightningLength));
		if (numLightningPieces < 2)
		{
			numLightningPieces = 2;
		}
		
		GameObject[] pieces = new GameObject[numLightningPieces];
		//build up points to the enemy
		for (int i = 0; i < numLightningPieces; i++)
		{
			GameObject lightningPiece = GetRandomLightningPiece();
			lightningPiece.transform.parent = lightningParent.transform;
			// With 3 pieces, distance 12 and length 5 the step is (-12 + 5) / 2 = -3.5, giving
			// local offsets 0, -3.5 and -7.
			float piecePosZ			= i * ((-distance + m_LightningLength) / (numLightningPieces - 1));
			float pieceRotY			= Random.Range(0.0f, 360.0f);
			lightningPiece.transform.localPosition	= new Vector3(0, 0, piecePosZ);
			lightningPiece.transform.localEulerAngles	= new Vector3(0, pieceRotY, 0);
			lightningPiece.transform.localScale = Vector3.one;
			pieces[i] = lightningPiece;
		}
		
		// Pieces keep their local offsets, so moving the parent afterwards shifts the whole chain
		// to fromPosition.
		lightningParent.transform.position = fromPosition;
		
		teslaLightning.Initialise(pieces, lightningLifeTime, fromPosition, toPosition);
	}
	
	GameObject GetRandomLightningPiece()
	{
		// The integer Random.Range excludes its maximum, so any index from 0 to Length - 1 can be
		// picked; the array must not be empty.
		GameObject lightning = m_LightningPieces[Random.Range(0, m_LightningPieces.Length)];
		GameObject newLightning = Instantiate(lightning) as GameObject;
		return newLightning;
	}
}
