/*
 * Static NGUI helpers built around shared objects that are found or created on first use: the "UI
 * Root" and its Camera, the "ui", "message" and "temp" children, and an Arial font. Name lookup
 * walks a view's hierarchy once into a UINamePathMap, which maps object names to relative paths.
 * The map is cached in nameMaps under the view's full name and turns a name or partial path into
 * one path for Transform.FindChild. ToTop and ResetDepth restack panel and widget depths above a
 * root's contents, OptimizeDrawCall renumbers widget depths to group same-material widgets, and
 * the Creat helpers make objects on the UI layer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 在tools1的基础上，进行了效率的优化
/// 
/// 主要的优化
/// * 保证整个view只查找一次的找物机制
/// 
/// </summary>
public class GameUITools2
{
    private static Camera _camera;
    public static Camera camera
    {
        get
        {
            if (_camera == null)
            {
                // FindChild<Camera> adds a Camera to a child named "Camera" if it lacks one. The
                // result stays null, and is searched again on the next read, when no such child
                // exists.
                _camera = FindChild<Camera>(uiRoot.gameObject, "Camera");
            }
            return _camera;
        }
    }

    /// <summary>
    /// Maps each GameObject's own name to every slash-separated path, relative to the scanned root,
    /// where an object of that name sits. Duplicates are kept in scan order.
    /// </summary>
    protected class UINamePathMap
    {
        private Dictionary<string, List<string>> map;

        public UINamePathMap()
        {
            map = new Dictionary<string, List<string>>();
        }

        /// <summary>
        /// 假如存在多个相同名字的gameObject，获得与name最吻合的gameObject路径（最后）
        /// 比如：传入布局/\1,返回 {布局1}/具体布局/\1
        /// 传入：\1 返回 {布局1}/\1
        /// </summary>
        public string GetPath(string name)
        {
            string path = "";
            if (!name.Contains("/"))
            {
                // A plain name returns the first recorded path. If "b" was recorded as "B/b" and
                // then "A/b", GetPath("b") gives "B/b".
                if (map.ContainsKey(name))
                {
                    List<string> list = map[name];
                    if (list.Count > 0)
                    {
                        path = list[0];
                    }
                }
            }
            else
            {
                // The map key is the last segment: "x/b" looks under "b". A path then matches only
                // if it is exactly "x/b" or ends in "/x/b", so "ax/b" does not match.
                string pre = name.Substring(name.LastIndexOf('/') + 1);
                if (map.ContainsKey(pre))
                {
                    List<string> list = map[pre];
                    if (list.Count > 0)
                    {
                        // Searches from the end so the most recently added path that ends with the
                        // given segments wins; with no match, the first path recorded is used.
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            if (list[i] == name || list[i].EndsWith("/" + name))
                            {
                                path = list[i];
                                break;
                            }
                        }
                        if (path.Equals(""))
                        {
                            path = list[0];
                        }
                    }
                }
            }

            // Empty when the last segment was never recorded. FindChild treats an empty name as
            // not found.
            return path;
        }

        /// <summary>
        /// 添加路径，参照GetPath
        /// </summary>
        public void AddPath(string name, string path)
        {
            if (!map.ContainsKey(name))
            {
                map[name] = new List<string>();
            }
            map[name].Add(path);
        }
    }

    /// <summary>
    /// Cache of scanned views keyed by full hierarchy name. Only RebuildNameMap replaces an entry,
    /// so children added or renamed after the first scan stay invisible to FindByName until then.
    /// </summary>
    private static Dictionary<string, UINamePathMap> nameMaps = new Dictionary<string, UINamePathMap>();

    private static UIRoot _uiRoot;
    private static UIPanel _ui;
    private static UIPanel _message;
    private static GameObject _temp;

    public static UIRoot uiRoot
    {
        get
        {
            if (_uiRoot == null)
            {
                // GameObject.Find only sees active objects. The result is cached until the object
                // is destroyed.
                _uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
            }
            return _uiRoot;
        }
    }

    public static int uiLayer
    {
        get
        {
            return uiRoot.gameObject.layer;
        }
    }

    /// <summary>
    /// 比如ui里内容层级等，这个地方独立，主要为了mainView与infoView的分离控制
    /// </summary>
    public static UIPanel ui
    {
        get
        {
            if (_ui == null)
            {
                // FindChild<UIPanel> adds a panel to an existing "ui" child that lacks one, so the
                // branch below runs only when no child named "ui" exists.
                _ui = GameUITools2.FindChild<UIPanel>(uiRoot.gameObject, "ui");
                if (_ui == null)
                {
                    //如果不存在该panel，则创建一个
                    _ui = NGUITools.AddChild<UIPanel>(uiRoot.gameObject);
                    _ui.name = "ui";
                }
            }
            return _ui;
        }
    }

    /// <summary>
    /// 创建一个ui下全局的，不适合来管理的，自动销毁的gameObject
    /// </summary>
    public static UIPanel message
    {
        get
        {
            if (_message == null)
            {
                _message = NGUITools.AddChild<UIPanel>(uiRoot.gameObject);
                _message.name = "message";
                // A depth of 10000 draws it above every panel with a lower depth.
                _message.depth = 10000;
            }
            return _message;
        }
    }

    public static GameObject temp
    {
        get
        {
            if (_temp == null)
            {
                _temp = NGUITools.AddChild(uiRoot.gameObject);
                _temp.name = "temp";
                // Kept inactive so anything parented here disappears from view. Destroy relies on
                // this.
                _temp.SetActive(false);
            }
            return _temp;
        }
    }

    /// <summary>
    /// The object most recently raised by ToTop. It lets ToTop skip restacking when asked to raise
    /// the same object again.
    /// </summary>
    static GameObject _top;
    public static GameObject top
    {
        get
        {
            return _top;
        }
    }

    static UnityEngine.Font _font;
    public static UnityEngine.Font font
    {
        get
        {
            if (_font == null)
            {
                // FindObjectsOfTypeAll also returns loaded assets that are not in the scene. When
                // no font is named "Arial", _font stays null and the search repeats on every read.
                Font[] all = Resources.FindObjectsOfTypeAll<Font>();
                foreach (Font f in all)
                {
                    if (f.name == "Arial")
                    {
                        _font = f;
                        break;
                    }
                }
            }
            return _font;
        }
    }

    /// <summary>
    /// 得屏幕与UI size之间的比例=ui高度/屏幕高度
    /// </summary>
    public static float uiRatio
    {
        get
        {
            // Example: activeHeight 640 on a 1280-pixel-high screen gives 0.5, so a 720-pixel-wide
            // screen is 360 UI units wide.
            return uiRoot != null ? (float)uiRoot.activeHeight / Screen.height : 1;
        }
    }

    /// <summary>
    /// 相对于UI坐标系统的宽度
    /// </summary>
    public static float uiWidth
    {
        get
        {
            return uiRatio * Screen.width;
        }
    }

    /// <summary>
    /// 相对于UI坐标系统的高度
    /// </summary>
    public static float uiHeight
    {
        get
        {
            return uiRatio * Screen.height;
        }
    }

    /// <summary>
    /// Finds the highest depth among tag's panels, including inactive ones, and also among its
    /// widgets when isSetWidget is set. The scan starts from 0 and includes go's own depths when go
    /// sits under tag. go is then renumbered from that maximum plus one. Example: depths 3 and 5
    /// under tag, with go holding panels at 2 and 5, give maximum 5, so go's panels become 6 and 7.
    /// </summary>
    public static void ToTop(GameObject tag, GameObject go, bool isSetWidget)
    {
        // Returns early only when go is the last object raised, even if other panels have
        // overtaken it since.
        if (_top == go)
            return;

        int depth = 0;
        UIPanel[] panels = tag.GetComponentsInChildren<UIPanel>(true);
        foreach (UIPanel item in panels)
        {
            if (item.depth > depth)
            {
                depth = item.depth;
            }
        }
        if (isSetWidget)
        {
            UIWidget[] widges = tag.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget item in widges)
            {
                if (item.depth > depth)
                {
                    depth = item.depth;
                }
            }
        }
        _top = go;
        ResetDepth(go, depth + 1, isSetWidget);
    }

    /// <summary>
    /// Packs the distinct depths under tag into consecutive values starting at depth and keeps
    /// their order. Equal depths stay equal. With isSetWidget, panels and widgets share one
    /// ranking, so [2, 5, 5, 9] from depth 10 becomes [10, 11, 11, 12].
    /// </summary>
    private static void ResetDepth(GameObject tag, int depth, bool isSetWidget)
    {
        List<int> listDepth = new List<int>();
        UIPanel[] panels = tag.GetComponentsInChildren<UIPanel>(true);
        foreach (UIPanel item in panels)
        {
            if (!listDepth.Contains(item.depth))
            {
                listDepth.Add(item.depth);
            }
        }
        UIWidget[] widges = null;
        if (isSetWidget)
        {
            widges = tag.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget item in widges)
            {
                if (!listDepth.Contains(item.depth))
                {
                    listDepth.Add(item.depth);
                }
            }
        }
        //重新排序
        listDepth.Sort();
        foreach (UIPanel item in panels)
        {
            item.depth = listDepth.IndexOf(item.depth) + depth;
        }
        if (isSetWidget)
        {
            foreach (UIWidget item in widges)
            {
                item.depth = listDepth.IndexOf(item.depth) + depth;
            }
        }
    }

    /// <summary>
    /// Assigning Transform.parent keeps the world position. Only the scale is then set to match the
    /// parent's local scale.
    /// </summary>
    public static void AddChild(GameObject parent, GameObject go)
    {
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localScale = parent.transform.localScale;
    }

    /// <summary>
    /// 1.3后，优化了下全局的查找，在类FindGameObject里有说明，这类会把所有对象都查找一次
    /// GameUI优化后的查找，整体前缀查找
    /// 可以先采用partent，假如不就，可以将parent设置为 GameUITools.Top 或parent.transform.parent.gameObject，来完成更大范围的查找
    /// </summary>
    public static GameObject FindByName(GameObject tag, string tagFullName, string name)
    {
        UINamePathMap nameMap = null;
        // Without a full name the map is rebuilt on every call and never cached.
        if (string.IsNullOrEmpty(tagFullName))
        {
            nameMap = new UINamePathMap();
            GetFindNames(nameMap, tag.transform);
        }
        else if (!GameUITools2.nameMaps.ContainsKey(tagFullName))
        {
            nameMap = new UINamePathMap();
            GetFindNames(nameMap, tag.transform);
            GameUITools2.nameMaps[tagFullName] = nameMap;
        }
        else
        {
            nameMap = GameUITools2.nameMaps[tagFullName];
        }
        // An unmatched name yields an empty path, and FindChild then returns null.
        return FindChild(tag, nameMap.GetPath(name));
    }

    public static void RebuildNameMap(GameObject tag, string tagFullName)
    {
        var nameMap = new UINamePathMap();
        GetFindNames(nameMap, tag.transform);
        GameUITools2.nameMaps[tagFullName] = nameMap;
    }

    /// <summary>
    /// The root call passes a null prefix, so the root itself is not recorded and every path is
    /// relative to it, as Transform.FindChild expects. Children are visited depth-first from the
    /// last index to the first. With children A and B (in that order), each holding a "btn",
    /// "B/btn" is recorded first and wins a plain lookup of "btn".
    /// </summary>
    private static void GetFindNames(UINamePathMap nameMap, Transform go, string prefix = null)
    {
        string name = go.name;
        if (prefix == null)
        {
            prefix = "";
        }
        else
        {
            if (prefix.Equals(""))
            {
                prefix = name;
            }
            else
            {
                prefix = prefix + "/" + name;
            }
            nameMap.AddPath(name, prefix);
        }
        Transform tf = go.transform;
        if (tf.childCount > 0)
        {
            for (int i = tf.childCount - 1; i >= 0; i--)
            {
                GetFindNames(nameMap, tf.GetChild(i), prefix);
            }
        }
    }

    public static UITexture CreatRect(int w, int h, Color color, float alpah)
    {
        UITexture rect = Creat<UITexture>();
        rect.name = "rect";
        rect.width = w;
        rect.height = h;
        rect.color = color;
        rect.alpha = alpah;
        // The texture is w by h, and its on-screen colour comes from the widget's color and alpha,
        // drawn with the Sprites/Default shader.
        rect.mainTexture = new Texture2D(w, h, TextureFormat.ARGB32, false);
        rect.material = new Material(Shader.Find("Sprites/Default"));
        return rect;
    }

    public static GameObject Creat()
    {
        GameObject go = new GameObject();
        go.name = "newCreat";
        // Gets the UI root's layer so the UI camera renders it. It is not parented, so it starts
        // at the scene root.
        go.layer = uiLayer;
        return go;
    }

    public static T Creat<T>() where T : Component
    {
        GameObject go = Creat();
        T t = go.AddComponent<T>();
        return t;
    }

    public static UILabel CreatLab()
    {
        UILabel lab = Creat<UILabel>();
        // Null when no Arial font is loaded.
        lab.trueTypeFont = font;
        return lab;
    }

    /// <summary>
    /// 在：GameUITools2的基础上，先添加tag到parent上，使tag里控件能查找到parent
    /// 查找完成后，将物体设置为原样
    /// </summary>
    public static GameObject AddNewChild(GameObject parent, GameObject tag)
    {
        if (tag == null)
        {
            return null;
        }
        // Instantiated copies inherit the source's active state, so tag is switched on briefly to
        // make the copy active and then restored. The copy is renamed so it drops the "(Clone)"
        // suffix.
        bool tagActiv = tag.activeSelf;
        tag.SetActive(true);
        GameObject main = NGUITools.AddChild(parent, tag);
        main.name = tag.name;
        tag.SetActive(tagActiv);
        return main;
    }

    public static T AddNewChild<T>(GameObject parent, GameObject tag) where T : Component
    {
        GameObject go = AddNewChild(parent, tag);
        if (go == null)
        {
            return null;
        }
        // Returns the existing component, or adds one if it is missing.
        return NGUITools.AddMissingComponent<T>(go);
    }

    /// <summary>
    /// 1.3后，优化了下全局的查找，在类FindGameObject里有说明
    /// GameUI优化后的查找，不会遍历所有的子物体，只遍历其直接子物体，速度较快，相当于项目里老版的查找，参看0.7
    /// </summary>
    public static GameObject FindChild(GameObject tag, string name)
    {
        if (tag == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        // Transform.FindChild accepts slash paths relative to tag, which is how UINamePathMap's
        // paths resolve. A plain name matches only a direct child.
        Transform t = tag.transform.FindChild(name);
        if (t != null)
            return t.gameObject;
        return null;
    }

    public static T FindChild<T>(GameObject tag, string name) where T : Component
    {
        GameObject go = FindChild(tag, name);
        if (go == null)
            return null;
        T t = go.GetComponent<T>();
        if (t == null)
        {
            // Adds the component when missing, so any found child yields a non-null result.
            t = go.AddComponent<T>();
        }
        return t;
    }

    public static void Destroy(GameObject tag)
    {
        if (tag != null)
        {
            // In play mode Destroy takes effect only at the end of the frame, so the object is
            // first moved under the inactive temp to hide it at once. Edit mode uses
            // DestroyImmediate.
            if (Application.isPlaying)
            {
                GameUITools2.AddChild(GameUITools2.temp, tag);
                GameObject.Destroy(tag);
            }
            else
            {
                GameObject.DestroyImmediate(tag);
            }
        }
    }

    public static void GridChildNum(UIGrid uiGrid, int num)
    {
        // Activates the first num children and deactivates the rest. Any num at or above
        // childCount shows them all, and zero or less hides them all.
        var childCount = uiGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject temp = uiGrid.transform.GetChild(i).gameObject;
            temp.SetActive(i < num);
        }
        uiGrid.Reposition();
    }

    /// <summary>
    /// For each panel, widgets are taken from highest depth to lowest. Each is placed just after
    /// the highest same-material widget it can reach by scanning back without crossing an
    /// overlapping widget, or else at the end. Depths are then renumbered from the end, counting
    /// only changes in the old depth. Example with no overlaps: A at 1, B at 2, A at 3 builds [A3,
    /// A1, B2], which becomes B=1, A1=2, A3=3, so the two A widgets become adjacent.
    /// </summary>
    public static void OptimizeDrawCall(GameObject tag)
    {
        UIPanel[] panels = tag.GetComponentsInChildren<UIPanel>(true);
        foreach (UIPanel panel in panels)
        {
            panel.SortWidgets();
            List<UIWidget> widges = new List<UIWidget>();
            for (int i = panel.widgets.Count - 1; i >= 0; i--)
            {
                UIWidget widge = panel.widgets[i];
                int insertIdx = widges.Count;
                for (int j = widges.Count - 1; j >= 0; j--)
                {
                    UIWidget lastWidge = widges[j];
                    if (widge == lastWidge)
                    {

                    }
                    else if (lastWidge.material == widge.material)
                    {
                        // IndexOf(lastWidge) equals j here, so the insertion point moves to just
                        // after this same-material widget, and the scan keeps going unless it
                        // overlaps.
                        insertIdx = widges.IndexOf(lastWidge) + 1;
                        if (IsOverlay(widge, lastWidge))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (IsOverlay(widge, lastWidge))
                        {
                            break;
                        }
                    }
                }
                widges.Insert(insertIdx, widge);
            }
            // Starts at 0, so widgets that end up last with an old depth of 0 get new depth 0
            // rather than 1.
            int lastDepth = 0;
            int dep = 0;
            for (int i = widges.Count - 1; i >= 0; i--)
            {
                UIWidget widge = widges[i];
                if (widge.depth != lastDepth)
                {
                    lastDepth = widge.depth;
                    dep++;
                }
                widge.depth = dep;
            }
            panel.SortWidgets();
        }
    }

    /// <summary>
    /// Moves w2's world position through w2's camera into viewport space, then into w1's camera's
    /// world space, then into w1's parent space. Both rects are centred using their pivot offsets.
    /// They overlap when the summed widths exceed twice the centre distance on each axis. Example:
    /// widths 100 and 50 with centres 70 apart give 150 &gt; 140, an overlap, while centres 75
    /// apart (just touching) give no overlap.
    /// </summary>
    public static bool IsOverlay(UIWidget w1, UIWidget w2)
    {
        Camera c1 = NGUITools.FindCameraForLayer(w1.gameObject.layer);
        Camera c2 = NGUITools.FindCameraForLayer(w2.gameObject.layer);
        Vector3 pos = w2.transform.position;
        pos = c2.WorldToViewportPoint(pos);
        pos = c1.ViewportToWorldPoint(pos);
        Transform trans = w1.transform.parent;
        Vector3 pos2 = trans != null ? trans.InverseTransformPoint(pos) : pos;
        Vector3 pos1 = w1.transform.localPosition;
        Rect rect1 = new Rect();
        rect1.width = w1.width;
        rect1.height = w1.height;
        rect1.x = pos1.x + (0.5f - w1.pivotOffset.x) * rect1.width;
        rect1.y = pos1.y + (0.5f - w1.pivotOffset.y) * rect1.height;
        Rect rect2 = new Rect();
        rect2.width = w2.width;
        rect2.height = w2.height;
        rect2.x = pos2.x + (0.5f - w2.pivotOffset.x) * rect2.width;
        rect2.y = pos2.y + (0.5f - w2.pivotOffset.y) * rect2.height;
        float offW = rect2.x - rect1.x;
        if (offW < 0) offW = -offW;
        float offH = rect2.y - rect1.y;
        if (offH < 0) offH = -offH;
        if (rect1.width + rect2.width > offW * 2 && rect1.height + rect2.height > offH * 2)
        {
            return true;
        }
        return false;
    }
}
