/*
 * Bootstraps the game: Awake sets up the Driver and, when an SDK instance exists, its callback
 * component and update check. After OnUpdateComplete, Init keeps the cameras and UI across scene
 * loads, then a coroutine downloads an asset bundle, loads its "sc" text asset bytes as an
 * assembly and creates that assembly's InternalEntry with this GameObject. The injector property
 * returns that entry's injector, so it is null until loading finishes.
 */
using Interface.Base;
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;

namespace Context
{
    public sealed class GameMain : MonoBehaviour,IEntry
    {
        private IInjector register;

        private Driver driver;
        private IEntry entry;

        private static bool Initialed = false;

        // Use this for initialization
        void Awake()
        {
            driver = new Driver(this);
            driver.Setup();

            SetupSDK();
        }

        private void SetupSDK()
        {
            if(FNSdk.Instance() != null)
            {
                NGUITools.AddMissingComponent<FNSdkCallbackUnity>(gameObject);

                FNSdk.Instance().InitSupportFuncCallBackUnity();

                FNSdk.Instance().CheckUpdate();
            }
        }

        // Update is called once per frame
        private void Update()
        {
        }

        void OnUpdateComplete()
        {
            Init();
        }

        // 初始化
        private void Init()
        {
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(GameObject.Find("Main Camera"));
            DontDestroyOnLoad(GameObject.Find("Camera1"));
            DontDestroyOnLoad(GameObject.Find("UI Root"));

            SetupGame();
        }

        private void SetupGame()
        {
            string file = Driver.GetPath(PathConst.SC_PATH);
            Debug.Log("sc: " + file);
            StartCoroutine(LoadFile(file));
        }

        IEnumerator LoadFile(string file)
        {
            WWW loader = new WWW(file);
            // Yielding the WWW suspends the coroutine until the download completes.
            yield return loader;

            TextAsset asset = loader.assetBundle.Load("sc") as TextAsset;

            Type EntryType = Assembly.Load(asset.bytes).GetType("InternalEntry");

            entry = (IEntry)Activator.CreateInstance(EntryType, new object[] { gameObject });
            register = entry.injector;

            // Unload(true) also destroys the loaded TextAsset; its bytes were already loaded as an
            // assembly above.
            loader.assetBundle.Unload(true);
            loader.Dispose();
        }

        public IInjector injector
        {
            get
            {
                return register;
            }
        }
    }
}
