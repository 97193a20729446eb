/*
 * A loading view for the update process. On Awake it finds its labels, alert container, confirm
 * button and progress panel by name through GameUITools2's path maps, which are cached under its
 * full hierarchy name. Each frame it shows the configured IUpdateInfo message with animated dots.
 * Show switches visibility, raises the view and an optional click-blocking cover panel above the
 * "ui" panel's contents, and reparents both. Alter shows a message whose confirm button runs a
 * callback and closes it.
 */
using UnityEngine;
using UpdatePackage;

public class UpdateLoadingPanel : MonoBehaviour {

    #region GameUITools2 优化MonoBehaviourEx

    string mFullName;

    public string fullName
    {
        get
        {
            // Cached once non-empty. Each segment ends in "/" and clones lose "(Clone)", so UI
            // Root/ui/Loading(Clone) gives "ui/Loading/". An empty result is recomputed each time
            // and makes FindByName skip its cache.
            if (string.IsNullOrEmpty(mFullName))
            {
                mFullName = "";
                Transform t = gameObject.transform;
                // Walks up to the UI root's transform. Outside the UI root a parent is missing,
                // which clears the name to empty.
                while (t != GameUITools2.uiRoot.transform)
                {
                    mFullName = t.name + "/" + mFullName;
                    t = t.parent;
                    if (t == null)
                    {
                        mFullName = "";
                        break;
                    }
                }
                mFullName = mFullName.Replace("(Clone)", "");
            }
            return mFullName;
        }
    }

    public GameObject Find(string name)
    {
        // Names resolve relative to this object, using the map scanned on the first lookup.
        return GameUITools2.FindByName(gameObject, fullName, name);
    }

    public T Find<T>(string name) where T : Component
    {
        GameObject go = Find(name);
        if (go != null)
        {
            T t = go.GetComponent<T>();
            if (t == null)
            {
                // Adds the component when missing, so any found child yields a non-null result.
                t = go.AddComponent<T>();
            }
            return t;
        }
        return null;
    }

    #endregion

    /// <summary>
    /// 在提供自定义父类对象时，其为普通gameObject时，该对象会消失
    /// </summary>
    GameObject _parent;

    public GameObject parent
    {
        get
        {
            // Defaults to the current parent, or to the shared "ui" panel for a root object. It is
            // fixed after the first read unless set.
            if (_parent == null)
            {
                if (gameObject.transform.parent == null)
                {
                    _parent = GameUITools2.ui.gameObject;
                }
                else
                {
                    _parent = gameObject.transform.parent.gameObject;
                }
            }
            return _parent;
        }
        set
        {
            _parent = value;
        }
    }

    /// <summary>
    /// 是否显示
    /// </summary>
    public bool isShowing;

    public void Show()
    {
        // With no argument, the view toggles its current state.
        Show(!isShowing);
    }

    public void Show(bool isShowing)
    {
        // Unchanged state is ignored, so ToShow runs only on real transitions.
        if (this.isShowing == isShowing)
        {
            return;
        }
        this.isShowing = isShowing;
        ToShow();
    }

    /// <summary>
    /// 提供给子类重载的，嵌入显示方式
    /// </summary>
    protected virtual void ToShow()
    {
        BaseShow();
    }

    /// <summary>
    /// 基类的显示方式，提供给ToShow调用
    /// </summary>
    protected virtual void BaseShow()
    {
        // The cover is raised before the view, so ToTop puts the view's depths above the cover's.
        if (isShowCoverPanel)
        {
            ShowCoverPanel();
        }
        gameObject.SetActive(isShowing);
        if (isShowing)
        {
            // Depths are taken from everything under the "ui" panel before reparenting.
            GameUITools2.ToTop(GameUITools2.ui.gameObject, gameObject, false);
            GameUITools2.AddChild(parent, gameObject);
        }
    }

    public float coverAlpha = 0.7f;

    /// <summary>
    /// 是否显示遮罩，为了和_coverPanel并行，不加下划线
    /// </summary>
    public bool isShowCoverPanel;

    UIPanel _coverPanel;

    /// <summary>
    /// 当显示有多个panel在显示时，可以提示有一个遮罩
    /// </summary>
    public UIPanel coverPanel
    {
        get
        {
            if (_coverPanel == null)
            {
                _coverPanel = GameUITools2.Creat<UIPanel>();
                _coverPanel.name = "coverPanel";
                // Sizes are truncated to int and padded by 10 units so the rect is at least the
                // screen's size in UI units.
                UITexture rect = GameUITools2.CreatRect((int)GameUITools2.uiWidth + 10, (int)GameUITools2.uiHeight + 10, Color.black, coverAlpha);
                GameUITools2.AddChild(_coverPanel.gameObject, rect.gameObject);
                //加上碰撞体，阻止下层点击事件
                NGUITools.AddWidgetCollider(_coverPanel.gameObject);
                // Reads the property after _coverPanel is set, so the getter returns at once.
                UIEventListener.Get(coverPanel.gameObject).onClick = OnCoverPanel;
            }
            return _coverPanel;
        }
    }

    public void ShowCoverPanel()
    {
        // Reading coverPanel creates it on first use, even when hiding.
        coverPanel.gameObject.SetActive(isShowing);
        if (isShowing)
        {
            GameUITools2.ToTop(GameUITools2.ui.gameObject, coverPanel.gameObject, false);
            GameUITools2.AddChild(parent, coverPanel.gameObject);
        }
    }

    /// <summary>
    /// coverPanel点击事件，供嵌入
    /// </summary>
    protected virtual void OnCoverPanel(GameObject go)
    {

    }

    #region 【具体业务】update process

    private IUpdateInfo updateInfo;

    public void Config(IUpdateInfo info)
    {
        updateInfo = info;
    }

    #endregion

    /// <summary>
    /// Counter for the dots animation. ShowTalk advances it once per call.
    /// </summary>
    private int frame = 30;

    UILabel labPro;
    UILabel labInfo;
    UILabel labTalk;

    void Awake()
    {
        labPro = Find<UILabel>("labPro");
        labInfo = Find<UILabel>("labInfo");
        labTalk = Find<UILabel>("labTalk");
        // Each Find call returns null when the named child is missing. labTalk, labPro and labInfo
        // are used straight away, so those children must exist.
        labTalk.alignment = NGUIText.Alignment.Left;
        // Moves in world space, not local space.
        labTalk.transform.position += new Vector3(170, 0);

        alterContainer = Find("alertContainer");
        labAlter = Find<UILabel>("lAlter");
        btnConfirm = Find<UIButton>("btnConfirm");
        proPanel = Find<UIPanel>("pro");
        labPro.text = "";
        labInfo.text = "";
    }

    void Update()
    {
        if (updateInfo != null)
        {
            // Runs every frame, so the dots advance one frame per update.
            ShowTalk(updateInfo.message);
        }
    }

    public void ShowTalk(string msg)
    {
        string point = "";
        // Counts (frame / 10) % 4 dots after incrementing frame, cycling 0 to 3 every 10 frames.
        // frame 31 gives 3 dots and frame 40 gives 0, and each "$" in msg becomes the same dots.
        for (int i = 0, max = ((frame = frame + 1) / 10 % 4); i < max; i++)
        {
            point += ".";
        }
        labTalk.text = msg.Replace("$", point);
    }

    UIButton btnConfirm;

    UIPanel proPanel;

    #region alter

    GameObject alterContainer;

    UILabel labAlter;

    public void Alter(string msg, System.Action callBack = null)
    {
        labAlter.text = msg;
        alterContainer.SetActive(true);
        // Replaces any earlier handler, so only the latest callback runs. It runs before the alert
        // hides.
        UIEventListener.Get(btnConfirm.gameObject).onClick = (go) =>
        {
            if (callBack != null)
                callBack();
            alterContainer.SetActive(false);
        };
    }

    #endregion
}
