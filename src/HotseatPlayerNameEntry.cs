using UnityEngine;

// The hotseat name entry panel on the board; nothing in the code calls into it.
public class HotseatPlayerNameEntry : MonoBehaviour
{
}
