using UnityEngine;

public class BlankSceneScript : MonoBehaviour
{
	bool m_GettingAssetBundles = false;
	bool m_AssetBundlesLoaded = false;
	bool m_SceneLoaded = false;
	
	int m_LoadingScreenIndex = -1;
	int m_FramesToWait = 1;

	void Awake()
	{
		Kamcord.StopRecording();
		m_LoadingScreenIndex = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources,
		                                                               StageCompletedLoading,
		                                                               LoadingFinished);
		LoadingScreen.UpdateProgressBarValue(0.2f);
	}
	
	void Start()
	{
		// Setup the delegate to be called when the level loads.
		PersistentScript.OnLevelLoad += new System.Action(JALVIBEXApplication.OnLevelWasLoaded);
	}
	
	void StageCompletedLoading(LoadingScreen.LoadingStage stage)
	{
		Debug.LogWarning("### Just finished loading stage [" + stage + "].");
	}
	
	void LoadingFinished()
	{
		Debug.LogWarning("All loading finished!");
	}
	
	void Update()
	{
		string levelToLoad = JALVIBEXApplication.levelToLoadAfterBlank;
		
		if(!m_GettingAssetBundles)
		{
			m_GettingAssetBundles = true;
			
			if(jalvibexAssetBundleManager.m_Instance != null)
			{
				if(jalvibexAssetBundleManager.m_Instance.LoadAssetBundlesForScene(levelToLoad, AssetBundlesLoaded))
				{
					// No asset bundles to load. Move on.
				}
				else
				{
					// Setup the delegate to be called as the asset bundles load.
					LoadingScreen.LoadingProgress += jalvibexAssetBundleManager.m_Instance.AssetBundleLoadingProgress;
				}
			}
			else
			{
				AssetBundlesLoaded(true);
			}
		}
		
		if(!m_SceneLoaded)
		{	
			if(m_AssetBundlesLoaded)
			{	
				// This check ensures that we're ready to load the new scene. Asset bundle memory shall therefore 
				// be released to allow the new scene to load properly.
				if(JALVIBEXApplication.CanStreamedLevelBeLoaded(levelToLoad))
				{
					// Load new allotted amount of frames. 
					if(m_FramesToWait >= 0)
					{
						m_FramesToWait -= 1;
						return;  // Allows for some other stuff like clearing out cpu.
					}

					jalvibexDebug.Log("Loading through Blank Scene - Target: " + levelToLoad);
					
					Resources.UnloadUnusedAssets();
					
					LoadingScreen.NotifyLoadingComplete(m_LoadingScreenIndex);
					
					JALVIBEXApplication.LoadLevel(levelToLoad);
					
					JALVIBEXApplication.isInBlankScene = false;
					
					m_SceneLoaded = true;
				}
				else
				{
					float progressComplete = 0.0f;
					float totalAmount = 0.0f;
					GetStreamingLevelProgress(ref progressComplete, ref totalAmount);
				}
			}
		}
	}
	
	void GetStreamingLevelProgress( ref float progressComplete, ref float totalAmount )
	{
		string levelToLoad = JALVIBEXApplication.levelToLoadAfterBlank;
		
		if(jalvibexBuildHelper.HasSceneInBuild(levelToLoad))
		{
			progressComplete += JALVIBEXApplication.GetStreamProgressForLevel(levelToLoad);
			totalAmount += 1.0f;
		}
	}
	
	void AssetBundlesLoaded(bool success)
	{
		jalvibexDebug.Log("Asset bundles loaded for scene [" + JALVIBEXApplication.levelToLoadAfterBlank + "]! Success = [" + success + "].");
		
		m_AssetBundlesLoaded = true;
	}
}
