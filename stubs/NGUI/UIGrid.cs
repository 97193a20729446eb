// Replacement for NGUI's UIGrid: lays out its active children in one row of cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform t = transform.GetChild(c);
            if (t.gameObject.activeSelf) t.localPosition = new Vector3(i++ * cellWidth, 0, 0);
        }
    }
}
