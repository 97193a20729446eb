// Replacement for NGUI's UITexture: a widget drawing its own texture with its own material.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
