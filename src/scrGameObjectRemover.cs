/*
 * Each time it is enabled, destroys its own GameObject at once unless the quality level is High or
 * Ultra.
 */
using UnityEngine;

public class scrGameObjectRemover : MonoBehaviour
{
	public bool onlyForIpad1;

	void OnEnable()
	{
		if (JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.High && JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.Ultra){
			DestroyImmediate(gameObject);
		}
	}
}
