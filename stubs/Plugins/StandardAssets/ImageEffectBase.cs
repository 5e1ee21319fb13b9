// Replacement for Unity Standard Assets' ImageEffectBase: the base of the camera image effects; renders nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
}
