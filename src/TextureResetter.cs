/*
 * Holds materials and a private array for original textures; defines no behaviour.
 */
using UnityEngine;

public class TextureResetter : MonoBehaviour
{
    public Material[]           m_Materials;
    private Texture[]           m_OriginalTextures;
}
