// Replacement for NGUI's UIAtlas: the material its sprites are drawn with.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
}
