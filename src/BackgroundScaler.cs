/*
 * In Awake, scales the attached object uniformly when the screen's aspect ratio is below 1.65: a
 * 4:3 screen (1.33) gets m_Scale, 1.35 by default, while 16:9 (1.78) keeps its scale.
 */
using UnityEngine;

/// <summary>
/// Background scaler.
/// 
/// The backgrounds have too much wasted space in iPad for fast devices.
/// This script scales it in case the aspect ratio is smaller than 1.65.
/// </summary>

public class BackgroundScaler : MonoBehaviour 
{
	public scrAspectRatioOrtho m_AspectRatio;
	public float m_Scale = 1.35f;
	// use this for initialization
	void Awake()
	{
		if(m_AspectRatio.aspectRatio < 1.65f)
		{
			transform.localScale = new Vector3(m_Scale, m_Scale, m_Scale);
		}
	}
}
///EOF
