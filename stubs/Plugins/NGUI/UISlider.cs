// Replacement for NGUI 2.x's UISlider: holds the slider value, clamped to 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01(value); }
	}
}
