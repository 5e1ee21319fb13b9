using UnityEngine;

public class LoadMainMenu : MonoBehaviour
{
	void Start()
	{
		// Determine whether we should load. Otherwise, Destroy.
		if(JALVIBEXApplication.loadedLevelName == "scPreMainMenu")
		{
			TimingLogger.StartClock("Loading Main Menu");

			JALVIBEXApplication.LoadLevel("scMainMenu");
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
