/*
 * Sets the Water component's mode on Start from the stored quality tier, using one inspector field
 * per tier. With no Water component, or a tier outside the four, nothing changes. m_WaterModeLow
 * starts at the enum's zero value.
 */
using UnityEngine;

public class JALVIBEXWaterQualitySelector : MonoBehaviour
{
	public Water.WaterMode m_WaterModeLow;
	public Water.WaterMode m_WaterModeUltra = Water.WaterMode.Refractive;
	public Water.WaterMode m_WaterModeHigh = Water.WaterMode.Refractive;
	public Water.WaterMode m_WaterModeMid = Water.WaterMode.Reflective;

	void Start()
	{
		Water water = GetComponent<Water>();
		
		if(water != null)
		{
			// If no tier is saved yet, reading it first stores Low.
			if(JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
			{
				water.m_WaterMode = m_WaterModeLow;
			}
			else if(JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
			{
				water.m_WaterMode = m_WaterModeMid;
			}
			else if(JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.High)
			{
				water.m_WaterMode = m_WaterModeHigh;
			}
			else if(JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Ultra)
			{
				water.m_WaterMode = m_WaterModeUltra;
			}
		}
	}
	
	void Update()
	{
		
	}
}
