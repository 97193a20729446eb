/*
 * Loads UI views, atlases and fonts from asset bundles one at a time, driven by a coroutine on the
 * MonoBehaviour given to Setup. Requests become LoadTask entries in a queue. The head stays queued
 * while it loads and is removed only in LoadNext, which starts the next task, so callbacks run in
 * request order. Loaded bundle objects are cloned, hidden, kept across scene loads and cached by
 * path, so later requests for the same path reuse the same GameObject. LoadView ties this
 * together: after a view loads, it requests each atlas and bitmap font its widgets name and swaps
 * in the loaded ones.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
namespace UpdatePackage
{
    public class UpdateWWWLoader
    {
        public delegate void GameObjectLoadHandler(GameObject go);
        /// <summary>
        /// The object passed is a string for text loads, a byte array for bytes loads and the
        /// cached GameObject for asset loads.
        /// </summary>
        public delegate void LoadCallback( object obj);

        public enum LoadType
        {
            text,
            bytes,
            asset
        }
        private const string uiViewKeyHead = "ui/view/";
        private const string uiAtlasKeyHead = "ui/atlas/";
        private const string uiFontKeyHead = "ui/font/";
        MonoBehaviour ticker;
        Queue<LoadTask> taskQueue;
        /// <summary>
        /// mTask is the queue head being handled; inProgressTask is set while a load runs and keeps
        /// CheckCacheAndLoad from starting a second coroutine.
        /// </summary>
        LoadTask mTask;
        LoadTask inProgressTask;
        /// <summary>
        /// Cache of asset loads keyed by full bundle path; LoadResource fills it and
        /// DestroyAllResources empties it.
        /// </summary>
        Dictionary<string, UnityEngine.Object> loadedSource;

        /// <summary>
        /// Must run before any load, since it creates the queue and the cache and sets the
        /// MonoBehaviour that runs the coroutines.
        /// </summary>
        public void Setup(MonoBehaviour tickI)
        {
            ticker = tickI;
            taskQueue = new Queue<LoadTask>();
            loadedSource = new Dictionary<string, UnityEngine.Object>();
            // An earlier updateGO is destroyed with what it holds, then replaced.
            if(updateGO != null)
            {
                UnityEngine.Object.Destroy(updateGO);
            }
            updateGO = new GameObject();
            updateGO.name = "UpdateGO";
        }
        public void LoadFont()
        {
            // Loads the FontView bundle with no atlases, because the empty name splits to one
            // empty entry that GetUIAtlas skips. It keeps the true-type font of the fontLabel
            // child in commonFont for ReplaceFont. Views requested after this one run their
            // callbacks later, so by then they see commonFont set.
            LoadView("FontView", "",
                delegate(object o)
                {
                    DebugUtil.Log("Load Font [down]");
                    GameObject go = o as GameObject;
                    UILabel label = go.transform.FindChild("fontLabel").GetComponent<UILabel>();
                    commonFont = label.trueTypeFont;
                    if (commonFont == null)
                    {
                        DebugUtil.LogError("Load Font Failed!");
                    }
                }
                );
        }

        public class LoadTask
        {
            public string path;
            public AsyncOperation operation;
            public LoadCallback callback;
            public LoadType loadType;

            public LoadTask( string path, LoadType loadType, LoadCallback callback)
            {
                
                this.path = path;
                this.loadType = loadType;
                this.callback = callback;
            }

        }
        void StartLoad(LoadTask loadTask)
        {
            taskQueue.Enqueue(loadTask);
            CheckCacheAndLoad();
        }

        void CheckCacheAndLoad()
        {
            // Returns while a load is running; LoadNext clears the flag and calls back here, so
            // only one coroutine works the queue at a time.
            if (inProgressTask != null) return;
            if (taskQueue.Count > 0)
            {
                ticker.StartCoroutine(LoadResource());
            }
        }

        IEnumerator LoadResource()
        {
            mTask = taskQueue.Peek();
            inProgressTask = mTask;
            // A path can be queued twice before its first load finishes; the second task finds the
            // path cached here and gets the same GameObject without another download.
            if (mTask.loadType == LoadType.asset && loadedSource.ContainsKey(mTask.path))
            {
                if (mTask.callback != null) mTask.callback(loadedSource[mTask.path]);
                LoadNext();
                yield break;
            }
            #region 读取资源
            string path = mTask.path;
            WWW www = new WWW(path);
            yield return www;

            mTask = taskQueue.Peek();
            // On an error the task is dropped without calling its callback, so the caller waiting
            // on it gets nothing, and the next task starts.
            if (www.error != null && www.error != "")
            {
                DebugUtil.LogError(path + ": " + www.error);
                LoadNext();
                www.Dispose();
                yield break;
            }

            switch (mTask.loadType)
            {
                case LoadType.text:
                    if (mTask.callback != null) mTask.callback(www.text);
                    break;
                case LoadType.bytes:
                    if (mTask.callback != null) mTask.callback(www.bytes);
                    break;
                case LoadType.asset:
                    // The bundle's main asset is cloned, deactivated and marked to survive scene
                    // loads before caching, so the cached copy stays hidden until a caller
                    // activates it.
                    UnityEngine.Object asset = www.assetBundle.mainAsset;
                    GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
                    go.SetActive(false);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    loadedSource.Add(mTask.path, go);
                    if (mTask.callback != null) mTask.callback(go);
                    break;
            }
            // Unload(false) frees the bundle but keeps the objects already loaded from it, so the
            // cached clone stays valid.
            www.assetBundle.Unload(false);
            www.Dispose();
            #endregion
            LoadNext();
        }
        void LoadNext()
        {
            inProgressTask = null;
            taskQueue.Dequeue();
            CheckCacheAndLoad();
        }
        public bool IsUIAtlasLoaded(string name)
        {
            string path = GetUIResPath(uiAtlasKeyHead, name);
            return loadedSource.ContainsKey(path);
        }

        /// <summary>
        /// Destroys every cached object and clears the cache, so later requests download their
        /// bundles again.
        /// </summary>
        public void DestroyAllResources()
        {
            foreach (var cache in loadedSource)
            {
                if (cache.Value != null)
                    GameObject.Destroy(cache.Value);
            }
            loadedSource.Clear();
        }

        public UnityEngine.Object GetExistObject(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            UnityEngine.Object obj = null;
            loadedSource.TryGetValue(path, out obj);

            return obj;
        }

        /// <summary>
        /// For example, keyHead ui/atlas/ and name Common give ui/atlas/Common.assetbundle.
        /// Driver.GetPath maps that to the path used both as the load URL and as the cache key.
        /// </summary>
        string GetUIResPath(string keyHead, string name)
        {
            var file = keyHead + name + ".assetbundle";
            return Driver.GetPath(file);
        }

        public void GetUIView(string name, LoadCallback CallBack)
        {
            if (string.IsNullOrEmpty(name))
                return;
            string path = GetUIResPath(uiViewKeyHead, name);
            if (string.IsNullOrEmpty(path))
                return;
            // If the view is cached, CallBack runs at once, before this method returns; otherwise
            // it runs later from the coroutine, with the clone renamed to name.
            UnityEngine.Object exGo = GetExistObject (path);
            if (exGo != null) {
                CallBack.Invoke (exGo);
            } else {
                LoadTask newTask = new LoadTask (path, LoadType.asset,
                delegate(object o) {
                    DebugUtil.Log("Geted UI View : "+name);
                    GameObject go = o as GameObject;
                    if (go == null) {
                        DebugUtil.LogError("??Geted UI View : "+name);
                        return;
                    }
                    go.name = name;
                    CallBack.Invoke(go);
                }
                );
                StartLoad(newTask);
            }

        }
        public void GetUIAtlas(string name, LoadCallback CallBack)
        {
            if (string.IsNullOrEmpty(name))
                return;
            string path = GetUIResPath(uiAtlasKeyHead, name);
            if (string.IsNullOrEmpty(path))
                return;
            UnityEngine.Object exGo = GetExistObject (path);
            if (exGo != null) {
                CallBack.Invoke (exGo);
            } else {
                LoadTask newTask = new LoadTask (path, LoadType.asset,
                    delegate(object o) {
                        GameObject go = o as GameObject;
                        if (go == null)
                            return;
                        go.name = name;
                        CallBack.Invoke(go);
                    }
                );
                StartLoad(newTask);
            }
        }
        public void LoadView(string viewName, string atlasName, LoadCallback CallBack)
        {
            // Split never returns null, and an empty string gives one empty entry, which
            // GetUIAtlas ignores. Each name in, say, Login|Common is queued ahead of the view, so
            // those atlases are cached before the view's callback runs.
            string[] atlasNames = atlasName.Split('|');
            if (atlasNames != null && atlasNames.Length >0)
            {
                foreach (string name in atlasNames)
                {
                    GetUIAtlas(name, delegate(object obj) {
                    DebugUtil.Log("Loaded Atlas"+name);
                    }
                    );
                }
            }
            GetUIView(viewName,
                delegate(object obj){
                    GameObject go = obj as GameObject;
                    if (go == null)
                    {
                        DebugUtil.LogError("Load UI Failed");
                        return;
                    }

                    // Passing true includes inactive children, which matters because the cached
                    // view itself is inactive.
                    UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
                    foreach (UISprite s in sprites)
                    {
                        if (s.atlas != null)
                        {
                            // If the atlas was loaded earlier, for instance through atlasName, the
                            // swap happens here at once; otherwise it happens after CallBack below
                            // has already run.
                            LoadAtlas(s);
                        }
                    }

                    UILabel[] labels = go.GetComponentsInChildren<UILabel>(true);
                    foreach (UILabel l in labels)
                    {
                        if (l.bitmapFont != null)
                        {
                            LoadFont(l);
                        }
                        else
                        {
                            // Labels without a bitmap font get commonFont, if LoadFont has set it.
                            ReplaceFont(l);
                        }
                    }

                    CallBack.Invoke(obj);
                }
            );
        }

        Font commonFont = null;
        GameObject updateGO = null;
        public void ReplaceFont(UILabel lab)
        {
            if (commonFont != null)
            {
                lab.trueTypeFont = commonFont;
            }
        }

        void LoadAtlas(UISprite s)
        {
            string atlasName = s.atlas.name;
            GetUIAtlas(atlasName,
                       delegate(object o)
                       {
                GameObject atlasGo = o as GameObject;
                if (atlasGo == null)
                {
                    DebugUtil.LogError("atlasGo  == null");
                    return;
                }
                UIAtlas uiatlas = atlasGo.GetComponent<UIAtlas>();
                if (uiatlas != null)
                {
                    s.atlas = uiatlas;
                }
            }
            );
        }

        void GetUIFont(string name, LoadCallback callback = null)
        {
            if (string.IsNullOrEmpty(name))
                return;
            string path = GetUIResPath(uiFontKeyHead,name);
            if(path == null)
                return;
            UnityEngine.Object exGo = GetExistObject (path);
            if (exGo != null) {
                GameObject go = exGo as GameObject;
                if(callback!=null)
                    callback(go);
            } else {
                LoadTask newTask = new LoadTask (path, LoadType.asset,
                    delegate(object o) {
                        DebugUtil.Log("Geted UI Font : "+name);
                        GameObject go = o as GameObject;
                        if (go == null)
                        {
                            DebugUtil.LogError("Load Font Failed!!");
                            return;
                        }
                        go.name = name;
                        callback(go);
                    }
                );
                StartLoad(newTask);
            }
        }
        /// <summary>
        /// Parents go under updateGO, so go is destroyed when Setup next replaces updateGO; with no
        /// updateGO, go is destroyed at once. Returns true only when go was parented.
        /// </summary>
        bool Add2Delete( GameObject go)
        {
            if (updateGO == null)
            {
                if (go != null)
                    UnityEngine.Object.Destroy(go);
                return false;
            }
            if (go == null)
                return false;
            go.transform.parent = updateGO.transform;
            return true;
        }
        void LoadFont(UILabel l)
        {
            string  lName = l.bitmapFont.name;
            GetUIFont(lName,
                delegate(object o)
                {
                    GameObject go = o as GameObject;
                    if (go == null)
                    {
                        DebugUtil.LogError("Load Font ??? : " + lName);
                        return;
                    }
                    UIFont font = go.GetComponent<UIFont>();
                    if (font != null)
                    {
                        l.bitmapFont = font;
                    }
                }
            );
        }
        string[] needToDelete = new string[]
        {
        "FontView",
        "LoginBgViewAtlas",
        "LoginViewAtlas",
        "CommonViewAtlas"
        };
        /// <summary>
        /// Looks up each listed name with GameObject.Find and hands whatever it finds to
        /// Add2Delete; the names match ones that GetUIView and GetUIAtlas give to loaded views and
        /// atlases.
        /// </summary>
        public  void CollectDelete()
        {
            foreach (string str in needToDelete)
            {
                GameObject go = GameObject.Find(str);
                if(go!=null)
                    DebugUtil.LogError("Find "+str);
                Add2Delete( go);
            }
        }
    }

}
