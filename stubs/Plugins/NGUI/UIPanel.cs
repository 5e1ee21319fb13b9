// Replacement for NGUI 2.x's UIPanel: holds the panel's alpha and clipping rectangle; draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;

	[SerializeField] float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// Rebuilds the draw calls in NGUI; there are none here.
	public void Refresh() {}
}
