/*
 * The game's asset bundle loader. This build ships no asset bundles, so a scene asks for none and
 * the callback hears at once that loading succeeded.
 */
using System;
using UnityEngine;

public class jalvibexAssetBundleManager : MonoBehaviour
{
	public static jalvibexAssetBundleManager m_Instance;

	void Awake()
	{
		m_Instance = this;
	}

	public bool LoadAssetBundlesForScene(string a_SceneName, Action<bool> a_Callback)
	{
		a_Callback(true);
		return true;
	}

	public void AssetBundleLoadingProgress(ref float a_AmountComplete, ref float a_TotalAmount)
	{
		a_AmountComplete += 1.0f;
		a_TotalAmount += 1.0f;
	}
}
