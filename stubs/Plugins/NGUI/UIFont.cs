// Replacement for NGUI 2.x's UIFont: a font asset that can point at a replacement font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] UIFont mReplacement;

	public UIFont replacement
	{
		get { return mReplacement; }
		set { mReplacement = value; }
	}
}
