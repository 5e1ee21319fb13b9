// Replacement for Unity Standard Assets' PostEffectsBase: the base of the camera post effects; renders nothing.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
}
