// Replacement for NGUI's UIPanel: draws the widgets below it that no nearer panel draws, in the order of its list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
    List<UIWidget> mWidgets = new List<UIWidget>();

    /// <summary>The widgets it draws: those already listed keep their order, new ones come last.</summary>
    public List<UIWidget> widgets
    {
        get
        {
            List<UIWidget> drawn = gameObject.GetComponentsInChildren<UIWidget>(true).Where(w => Owner(w.transform) == this).ToList();
            List<UIWidget> list = mWidgets.Where(drawn.Contains).ToList();
            list.AddRange(drawn.Where(w => !list.Contains(w)));
            return mWidgets = list;
        }
    }

    static UIPanel Owner(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (panel != null) return panel;
        }
        return null;
    }

    public void SortWidgets()
    {
        mWidgets = widgets.OrderBy(w => w.depth).ToList();
    }
}
