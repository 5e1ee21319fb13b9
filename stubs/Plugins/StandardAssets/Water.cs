// Replacement for Unity Standard Assets' Water: holds the water mode (cheapest first); renders nothing.
using UnityEngine;

public class Water : MonoBehaviour
{
	public enum WaterMode
	{
		Simple = 0,
		Reflective = 1,
		Refractive = 2,
	};

	public WaterMode m_WaterMode = WaterMode.Refractive;
}
