// Replacement for NGUI 2.x's UIPopupList: holds the item list and the current selection.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	[SerializeField] string mSelection = "";

	public string selection
	{
		get { return mSelection; }
		set { mSelection = value; }
	}
}
