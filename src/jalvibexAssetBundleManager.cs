using UnityEngine;
using System;

// Loads the asset bundles a scene needs before it loads; this build ships none, so every scene is ready at once.
public class jalvibexAssetBundleManager : MonoBehaviour
{
	public static jalvibexAssetBundleManager m_Instance;

	void Awake()
	{
		m_Instance = this;
	}

	/// <summary>
	/// True when there is nothing to wait for; the callback has then already been called.
	/// </summary>
	public bool LoadAssetBundlesForScene(string a_SceneName, Action<bool> a_Loaded)
	{
		a_Loaded(true);
		return true;
	}

	public void AssetBundleLoadingProgress(ref float a_AmountComplete, ref float a_TotalAmount)
	{
		a_AmountComplete = a_TotalAmount;
	}
}
