// Replacement for NGUI 2.x's UIDraggablePanel: a scroll view whose reset puts its panel back at the start.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public Vector2 relativePositionOnReset = Vector2.zero;

	// NGUI scrolls the contents to relativePositionOnReset of their bounds; nothing is scrolled here, so there is nothing to undo.
	public void ResetPosition() {}
}
