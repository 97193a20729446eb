/*
 * Tests the update screen (UpdateLoadingPanel), UpdateWWWLoader and GameUITools2 on trees made in
 * each test. The constructor makes a UI Root holding a camera, and a ticker object whose routines
 * the loader runs on after Setup. Loads finish only as RunFrames steps Player until no work is
 * left. LoadView joins a request and those frames into one call that hands back the loaded object,
 * and ShowPanel adds the font and the two atlases to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UpdatePackage;
using Xunit;

/// <summary>The update screen, the bundle loader and GameUITools2 on trees the tests build.</summary>
public class UiTests : World
{
    readonly GameObject uiRoot;
    readonly MonoBehaviour ticker;
    /// <summary>
    /// xUnit creates the class again for each test, so each test gets a loader with an empty cache.
    /// </summary>
    readonly UpdateWWWLoader loader = new UpdateWWWLoader();

    public UiTests()
    {
        uiRoot = new GameObject("UI Root");
        uiRoot.AddComponent<UIRoot>();
        NGUITools.AddChild(uiRoot).AddComponent<Camera>();
        ticker = new GameObject("ticker").AddComponent<MonoBehaviour>();
        // Setup ties the loader's routines to the ticker. Until frames run, queued loads stay
        // pending.
        loader.Setup(ticker);
    }

    GameObject LoadView(string view, string atlases)
    {
        GameObject loaded = null;
        // LoadView returns null if the callback has not fired by the time the frames run out.
        loader.LoadView(view, atlases, o => loaded = (GameObject)o);
        RunFrames();
        return loaded;
    }

    UpdateLoadingPanel ShowPanel()
    {
        loader.LoadFont();
        // Atlas names are joined with '|'. An empty string, as in the cover test, loads the view
        // with no atlas.
        UpdateLoadingPanel panel = LoadView("UpdateView", "LoginViewAtlas|CommonViewAtlas").AddComponent<UpdateLoadingPanel>();
        panel.Show(true);
        return panel;
    }

    static UIWidget Widget(GameObject parent, float x, Material material = null, int depth = 0)
    {
        UIWidget w = NGUITools.AddChild<UIWidget>(parent);
        w.transform.localPosition = new Vector3(x, 0);
        w.material = material;
        w.depth = depth;
        return w;
    }

    [Fact]
    public void Panel_FindsItsChildrenInTheShippedView_AndCyclesTheDots()
    {
        UpdateLoadingPanel panel = ShowPanel();
        UILabel talk = panel.Find<UILabel>("labTalk");

        // Show puts the panel under GameUITools2's ui root, and fullName is built as "ui/<view
        // name>/".
        Assert.Same(GameUITools2.ui.transform, panel.transform.parent);
        Assert.Equal("ui/UpdateView/", panel.fullName);
        Assert.Equal(NGUIText.Alignment.Left, talk.alignment);
        Assert.Equal(170, talk.transform.position.x);
        List<string> texts = new List<string>();
        // ShowTalk replaces '$' with a number of dots that changes over the calls. Forty calls
        // show exactly four texts, first seen with three dots, then none, one and two, and
        // texts[9] being "ab" pins where the cycle stands after ten calls.
        for (int i = 0; i < 40; i++)
        {
            panel.ShowTalk("a$b");
            texts.Add(talk.text);
        }
        Assert.Equal(new[] { "a...b", "ab", "a.b", "a..b" }, texts.Distinct());
        Assert.Equal("ab", texts[9]);
    }

    [Fact]
    public void Panel_AlertConfirmRunsTheCallbackAndHides_AndShowToggles()
    {
        UpdateLoadingPanel panel = ShowPanel();
        int confirmed = 0;
        // Alter writes its text into lAlter and shows alertContainer. A click on btnConfirm, sent
        // as OnClick, runs the callback once and hides the alert again.
        panel.Alter("bad", () => confirmed++);
        GameObject alert = panel.Find("alertContainer");

        Assert.Equal("bad", panel.Find<UILabel>("lAlter").text);
        Assert.True(alert.activeSelf);
        panel.Find("btnConfirm").SendMessage("OnClick");
        Assert.Equal(1, confirmed);
        Assert.False(alert.activeSelf);

        // Show with no argument toggles. A shown panel is hidden and made inactive, and the next
        // call shows it again.
        panel.Show();
        Assert.False(panel.isShowing);
        Assert.False(panel.gameObject.activeSelf);
        panel.Show();
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void Panel_CoverSpansTheScreenBelowThePanel_AndLabelsGetArial()
    {
        loader.LoadFont();
        UpdateLoadingPanel panel = LoadView("UpdateView", "").AddComponent<UpdateLoadingPanel>();
        panel.isShowCoverPanel = true;
        panel.Show(true);
        UITexture rect = panel.coverPanel.gameObject.GetComponentsInChildren<UITexture>(true).Single();

        Assert.Same(GameUITools2.ui.transform, panel.coverPanel.transform.parent);
        // The cover's texture is 10 wider than uiWidth, is drawn at alpha 0.7 and has a
        // BoxCollider. The panel's own depth stays above the cover's.
        Assert.Equal(GameUITools2.uiWidth + 10, rect.width);
        Assert.Equal(0.7f, rect.alpha);
        Assert.NotNull(panel.coverPanel.GetComponent<BoxCollider>());
        Assert.True(panel.GetComponent<UIPanel>().depth > panel.coverPanel.depth);
        Assert.Equal("Arial", GameUITools2.CreatLab().trueTypeFont.name);
    }

    [Fact]
    public void Loader_LoadsOneAtATimeInOrder_SkipsAFailure_AndServesTheCache()
    {
        List<object> done = new List<object>();
        // Three requests are queued. None is answered before frames run, and the answers then come
        // one at a time in request order.
        loader.GetUIView("FontView", done.Add);
        loader.GetUIView("Missing", done.Add);
        loader.GetUIAtlas("LoginViewAtlas", done.Add);
        Assert.Empty(done);
        RunFrames();

        // "Missing" has no bundle, so its callback never fires, and the atlas after it still
        // loads.
        Assert.Equal(new[] { "FontView", "LoginViewAtlas" }, done.Select(o => ((GameObject)o).name));
        Assert.True(loader.IsUIAtlasLoaded("LoginViewAtlas"));
        int frames = 0;
        // A view already in the cache is handed back inside the GetUIView call, as the same
        // object, and leaves no frame work behind.
        loader.GetUIView("FontView", done.Add);
        Assert.Same(done[0], done[2]);
        while (Player.Frame()) frames++;
        Assert.Equal(0, frames);

        // DestroyAllResources drops the atlas from the loader and destroys loaded objects.
        // Destroyed objects compare equal to null in Unity fashion.
        loader.DestroyAllResources();
        Assert.False(loader.IsUIAtlasLoaded("LoginViewAtlas"));
        Assert.True((GameObject)done[0] == null);
    }

    [Fact]
    public void CollectDelete_HoldsTheUpdateScreensRootObjectsUntilTheNextSetup()
    {
        // CollectDelete moves the update screen's root objects FontView and CommonViewAtlas under
        // an object named UpdateGO. The next Setup destroys them, while LoginView is not among
        // them and survives.
        GameObject font = new GameObject("FontView"), atlas = new GameObject("CommonViewAtlas"), other = new GameObject("LoginView");

        loader.CollectDelete();
        Assert.Equal("UpdateGO", font.transform.parent.name);
        loader.Setup(ticker);

        Assert.True(font == null && atlas == null);
        Assert.False(other == null);
    }

    [Fact]
    public void LoadView_PointsSpritesAndFontsAtTheLoadedOnes()
    {
        // The bundles are saved on the device side: a view "Pixels" whose "bitmap" label names the
        // bitmap font PixelFont next to a "plain" label, and the PixelFont bundle itself.
        FileHelper.SaveFile(Device + "/prefabs/ui/view/Pixels.assetbundle", "#prefab\nPixels\nbitmap UILabel bitmapFont=PixelFont\nplain UILabel");
        FileHelper.SaveFile(Device + "/prefabs/ui/font/PixelFont.assetbundle", "#prefab\nPixelFont UIFont");
        loader.LoadFont();
        GameObject view = LoadView("UpdateView", "LoginViewAtlas|CommonViewAtlas");
        GameObject pixels = LoadView("Pixels", "");

        // After loading, a sprite's atlas is the loader's own LoginViewAtlas object. A label
        // naming a bitmap font gets the loaded PixelFont, and any other label gets the Arial font.
        UIAtlas atlas = view.transform.FindChild("bg").GetComponent<UISprite>().atlas;
        Assert.Same(loader.GetExistObject(Driver.GetPath("ui/atlas/LoginViewAtlas.assetbundle")), atlas.gameObject);
        Assert.Equal("Arial", view.transform.FindChild("labTalk").GetComponent<UILabel>().trueTypeFont.name);
        Assert.Same(loader.GetExistObject(Driver.GetPath("ui/font/PixelFont.assetbundle")), pixels.transform.FindChild("bitmap").GetComponent<UILabel>().bitmapFont.gameObject);
        Assert.Equal("Arial", pixels.transform.FindChild("plain").GetComponent<UILabel>().trueTypeFont.name);
    }

    [Fact]
    public void ClearResources_ClearsTheLoginAtlasMaterial()
    {
        FileHelper.SaveFile(Server + "/version.txt", "1.0.1.0");
        Driver driver = new Driver(ticker);
        driver.Setup();
        RunFrames();
        UIAtlas atlas = GameObject.Find("UpdateView").transform.FindChild("bg").GetComponent<UISprite>().atlas;
        Assert.NotNull(atlas.spriteMaterial);

        // ClearResources takes the login atlas's material away and destroys the atlas, so both
        // checks below read null.
        driver.ClearResources();

        Assert.Null(atlas.spriteMaterial);
        Assert.True(atlas == null);
    }

    [Fact]
    public void FindByName_PrefersTheNewestMatch_AndCachesUntilRebuilt()
    {
        GameObject tree = NGUITools.AddChild(uiRoot);
        GameObject a = NGUITools.AddChild(tree), b = NGUITools.AddChild(tree);
        a.name = "a";
        b.name = "b";
        GameObject ax = NGUITools.AddChild(a), bx = NGUITools.AddChild(b);
        ax.name = bx.name = "x";

        // With an empty key, the newest match wins, so bx beats ax. "a/x" picks the x under a.
        // "c/x" names no existing parent and falls back to the newest x. A name found nowhere
        // gives null.
        Assert.Same(bx, GameUITools2.FindByName(tree, "", "x"));
        Assert.Same(ax, GameUITools2.FindByName(tree, "", "a/x"));
        Assert.Same(bx, GameUITools2.FindByName(tree, "", "c/x"));
        Assert.Null(GameUITools2.FindByName(tree, "", "y"));

        // A non-empty key builds a name map once and reuses it. A "y" added afterwards stays
        // unseen until RebuildNameMap rebuilds that key's map.
        Assert.Same(ax, GameUITools2.FindByName(tree, "cached", "a/x"));
        NGUITools.AddChild(tree).name = "y";
        Assert.Null(GameUITools2.FindByName(tree, "cached", "y"));
        GameUITools2.RebuildNameMap(tree, "cached");
        Assert.NotNull(GameUITools2.FindByName(tree, "cached", "y"));
    }

    [Fact]
    public void ToTop_CompactsTheTargetsDepthsAboveTheHighest()
    {
        GameObject tag = NGUITools.AddChild(uiRoot);
        // This depth-5 panel sits outside go but under tag. The highest depth in the tree is go's
        // own 12.
        NGUITools.AddChild<UIPanel>(tag).depth = 5;
        GameObject go = NGUITools.AddChild(tag);
        UIPanel[] panels = new[] { 3, 7, 7, 12 }.Select(d =>
        {
            UIPanel p = NGUITools.AddChild<UIPanel>(go);
            p.depth = d;
            return p;
        }).ToArray();

        // go's depths 3, 7, 7, 12 are ranked and placed just above that highest 12. The three
        // distinct depths become 13, 14, 15, and the tie stays a tie.
        GameUITools2.ToTop(tag, go, false);

        Assert.Equal(new[] { 13, 14, 14, 15 }, panels.Select(p => p.depth));
    }

    [Fact]
    public void GridChildNum_ShowsTheFirstChildren_AndLaysThemOut()
    {
        UIGrid grid = NGUITools.AddChild<UIGrid>(uiRoot);
        GameObject[] children = Enumerable.Range(0, 4).Select(i => NGUITools.AddChild(grid.gameObject)).ToArray();

        // Only the first two children stay active, and the grid is laid out again, so the second
        // sits one cellWidth from the first.
        GameUITools2.GridChildNum(grid, 2);

        Assert.Equal(new[] { true, true, false, false }, children.Select(c => c.activeSelf));
        Assert.Equal(grid.cellWidth, children[1].transform.localPosition.x);
    }

    [Fact]
    public void IsOverlay_TouchingEdgesDoNotCount()
    {
        GameObject parent = NGUITools.AddChild(uiRoot);
        // Overlap is judged in world space. Under a parent scaled by 2, widgets placed 100 apart
        // only touch and do not count, while 99 apart they overlap. A widget under uiRoot at 199
        // also overlaps the scaled w.
        parent.transform.localScale = new Vector3(2, 2, 1);
        UIWidget w = Widget(parent, 0);

        Assert.False(GameUITools2.IsOverlay(w, Widget(parent, 100)));
        Assert.True(GameUITools2.IsOverlay(w, Widget(parent, 99)));
        Assert.True(GameUITools2.IsOverlay(w, Widget(uiRoot, 199)));
    }

    [Theory]
    [InlineData(300, new[] { 2, 1, 3 })]
    [InlineData(50, new[] { 1, 2, 3 })]
    public void OptimizeDrawCall_GroupsOneMaterial_WithoutCrossingAnOverlap(float middleX, int[] depths)
    {
        // Materials run m1, m2, m1 at depths 1, 2, 3. When the middle widget at 300 is clear of
        // both others, the two m1 widgets are made adjacent: 2, 1, 3. At 50 it overlaps the first,
        // so the order 1, 2, 3 is kept.
        UIPanel panel = NGUITools.AddChild<UIPanel>(uiRoot);
        Material m1 = new Material(null), m2 = new Material(null);
        UIWidget[] widgets = { Widget(panel.gameObject, 0, m1, 1), Widget(panel.gameObject, middleX, m2, 2), Widget(panel.gameObject, 600, m1, 3) };

        GameUITools2.OptimizeDrawCall(panel.gameObject);

        Assert.Equal(depths, widgets.Select(w => w.depth));
    }

    [Fact]
    public void AddNewChild_KeepsTheNameAndTheTemplatesState_AndDestroyRemoves()
    {
        GameObject template = NGUITools.AddChild(uiRoot);
        template.name = "item";
        template.SetActive(false);

        // The copy keeps the template's name and is active though the template is not, and the
        // template is left inactive. GameUITools2.Destroy removes the copy at once, with no frame
        // needed.
        GameObject copy = GameUITools2.AddNewChild<UIButton>(uiRoot, template).gameObject;

        Assert.Equal("item", copy.name);
        Assert.True(copy.activeSelf);
        Assert.False(template.activeSelf);
        GameUITools2.Destroy(copy);
        Assert.True(copy == null);
    }
}
