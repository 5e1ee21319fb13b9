// Replacement for NGUI 2.x's UIDragPanelContents: marks an object whose drags scroll a draggable panel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
}
