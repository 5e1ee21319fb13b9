using UnityEngine;

public class BaseItem : MonoBehaviour
{
	public ItemType m_ItemType;
	public Texture2D m_Icon;
}
