// Replacement for NGUI's UIWidget: what is drawn, with its depth, size, pivot, color and material.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public int width = 100;
    public int height = 100;
    public Vector2 pivotOffset = new Vector2(0.5f, 0.5f);
    public Color color = Color.white;
    Material mMaterial;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public virtual Material material
    {
        get { return mMaterial; }
        set { mMaterial = value; }
    }
}
