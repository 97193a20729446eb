// Replacement for NGUI's UISprite: a widget drawn from an atlas, with the atlas' material.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;

    public override Material material
    {
        get { return atlas != null ? atlas.spriteMaterial : null; }
    }
}
