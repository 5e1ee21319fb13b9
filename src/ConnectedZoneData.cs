using UnityEngine;

// A neighbouring province of a MultiplayerZone and the arrow drawn when attacking it.
[System.Serializable]
public class ConnectedZoneData
{
	public MultiplayerZone m_OtherZone;
	public GameObject m_AttackArrow;

	public Vector3 ArrowStartPosition
	{
		get { return m_AttackArrow.transform.position; }
	}

	public Vector3 ArrowEndPosition
	{
		get { return GetArrowEndPosition(m_AttackArrow.transform); }
	}

	public Vector3 ArrowMiddlePosition
	{
		get { return Vector3.Lerp(ArrowStartPosition, ArrowEndPosition, 0.5f); }
	}

	public void SetArrowColor(Color a_Color)
	{
		foreach(Renderer arrowRenderer in m_AttackArrow.GetComponentsInChildren<Renderer>(true))
		{
			foreach(Material material in arrowRenderer.materials)
			{
				material.color = a_Color;
			}
		}
	}

	// The tip is the arrow's last child if it has one, else the end of the arrow along its forward axis.
	public static Vector3 GetArrowEndPosition(Transform a_Arrow)
	{
		if(a_Arrow.childCount > 0)
		{
			return a_Arrow.GetChild(a_Arrow.childCount - 1).position;
		}
		return a_Arrow.position + a_Arrow.forward * a_Arrow.lossyScale.z;
	}
}
