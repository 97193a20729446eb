/*
 * Runs the startup resource update as a coroutine on the supplied MonoBehaviour. TryUpdate loads
 * the online config, then Update settles the current version from the device and package version
 * files and compares it with the version published at config.url. When a patch is allowed, it
 * downloads an asset bundle whose main TextAsset packs many files, and SavePkg writes them under
 * the device prefab folder. The message property is polled by the loading panel, and UpdateEnd
 * either reports success through the callback or shows an alert that quits the app.
 */
using System.IO;
using System;
using System.Collections;
using UnityEngine;
using UpdatePackage;
using Object=UnityEngine.Object;

public class UpdateResController : IUpdateInfo {
    /// <summary>
    /// Largest allowed gap in update numbers: with a current update of 3, an online update of 43
    /// gives 40, which reaches the limit and is treated as failure.
    /// </summary>
    public const int UPDATE_LIMIT = 40;

	/// <summary>
	/// Runs the coroutine and is handed to the loader's Setup.
	/// </summary>
	private readonly MonoBehaviour context;
	private UpdateConfig config;
	private OnUpdateOKDelegete onUpdateOk;
    private bool isEnd = false;
    private UpdateWWWLoader loader;
	private UpdateLoadingPanel updateView;

	public delegate void OnUpdateOKDelegete();

	/// <summary>
	/// Non-null only while the patch download is running, so message can show its progress; every
	/// path after the download clears it.
	/// </summary>
	private WWW curWWW = null;

	/// <summary>
	/// Precedence is download progress, then the loading text once isEnd is set, then the last Info
	/// text, or a default before any Info call.
	/// </summary>
	public string message {
		get {
			if(curWWW != null) {
				return "正在更新..." + Math.Round(curWWW.progress * 100) + "%";
			} else if(isEnd) {
				return "正在加载$";
			}
			return msg == null ? "正在检查更新$" : msg;
		}
	}

	/// <summary>
	/// Reads the device copy first and falls back to the package copy; a parse failure is logged
	/// and treated like a missing file, so config is never null afterwards.
	/// </summary>
	private void InitConfig() {
        string json = FileHelper.LoadFile(PathFilter.inst.deviceLoadPath + PathFilter.ONLINE_CFG) ?? FileHelper.LoadFile(PathFilter.inst.pkgPath + PathFilter.ONLINE_CFG);
		if(json != null) {
			try {
				this.config = JsonFx.Serialization.JsonReader.Deserialize<UpdateConfig>(json);
			} catch(Exception e) {
				DebugUtil.LogError("JsonReader Deserialize Failed: json: " + json + "  err: " + e);
			}
		}

		if(config == null) {
			config = new UpdateConfig();
		}
		// The config in use, parsed or default, is written back to the device path.
		FileHelper.SaveJsonConfig<UpdateConfig>(PathFilter.inst.devicePath + PathFilter.ONLINE_CFG, config);
	}

	private string msg = null;

	public UpdateResController(MonoBehaviour context) {
		this.context = context;

		loader = new UpdateWWWLoader();
		loader.Setup(context);
	}

	/// <summary>
	/// The view loads asynchronously, so updateView is set only inside the callback; callers either
	/// poll it or pass callBack.
	/// </summary>
	private void ShowUpdateView(Action callBack = null) {
		loader.LoadFont();
		// The two atlas names are passed as one "|"-joined string.
		loader.LoadView("UpdateView", "LoginViewAtlas" + "|" + "CommonViewAtlas", delegate(object o) {
            GameObject go = o as GameObject;
            updateView = go.AddComponent<UpdateLoadingPanel>();
			updateView.Config(this);
			updateView.Show(true);
            // A placeholder object named UpdateViewDefault is removed once the real panel exists.
            GameObject cameraGo = GameObject.Find("UpdateViewDefault");
            if (cameraGo != null) {
                Object.Destroy(cameraGo);
            }

            if (callBack != null) {
                callBack();
            }
		});
	}

	/// <summary>
	/// The callback must be stored before the coroutine starts, because a successful UpdateEnd
	/// invokes it.
	/// </summary>
	public void TryUpdate(OnUpdateOKDelegete callBack) {
		this.onUpdateOk = callBack;
		InitConfig();
		context.StartCoroutine(Update());
	}

	private IEnumerator Update() {
		Info("正在检查版本号...");
        string local = null;
		WWW loadVersion = new WWW(PathFilter.inst.deviceLoadPath + PathFilter.VERSION);
		yield return loadVersion;
		if(!string.IsNullOrEmpty(loadVersion.error)) // 查看是否存在本版本号
		{
            DebugUtil.LogWarning("Load Version : " + PathFilter.inst.deviceLoadPath + "/version.txt err:" + loadVersion.error);
		}
		else
		{
            local = loadVersion.text;
		}
		loadVersion.Dispose();


        string pkg = null;
        WWW loadPkgVersion = new WWW(PathFilter.inst.pkgPath + PathFilter.VERSION);
        yield return loadPkgVersion;
        if (!string.IsNullOrEmpty(loadPkgVersion.error)) // 查看是否存在本版本号
        {
            DebugUtil.LogWarning("Load Version : " + PathFilter.inst.pkgPath + "/version.txt err:" + loadPkgVersion.error);
        }
        else
        {
            pkg = loadPkgVersion.text;
        }
        loadPkgVersion.Dispose();

        UpdateVersion localVersion = new UpdateVersion();
		if(!string.IsNullOrEmpty(local)) {
			localVersion.Parse(local);
		}

		UpdateVersion pkgVersion = new UpdateVersion();
		if(!string.IsNullOrEmpty(pkg)) {
			pkgVersion.Parse(pkg);
		}

		// A missing device version means the package version is used; a device version older than
		// the package means the device assets are stale, so they are deleted and the package
		// version is used instead.
		UpdateVersion coldVersion = null;
		if(string.IsNullOrEmpty(local)) {
			coldVersion = pkgVersion;
		} else {
            if(localVersion < pkgVersion) {
                try {
                    // A failed delete is only logged; the update continues with the package
                    // version.
                    DeleteDeviceAssets();
                } catch(Exception e) {
                    DebugUtil.LogError("delete device assets failed: " + e.Message + " " + e.StackTrace);
                }
                coldVersion = pkgVersion;
            } else {
                coldVersion = localVersion;
            }
		}
		Driver.VersionShow = coldVersion.ToString();

		WWW loadVersionOnline = new WWW(config.url + PathFilter.VERSION);
		yield return loadVersionOnline;
        // An unreachable or unparsable online version ends with success, so the game starts on the
        // current resources.
        if (!string.IsNullOrEmpty(loadVersionOnline.error))
        {
            DebugUtil.LogWarning("Path >> " + config.url + "/version.txt " + loadVersionOnline.error);
            UpdateEnd(true);
            loadVersionOnline.Dispose();
			yield break;
		}

		string onlineVersion = loadVersionOnline.text;
		loadVersionOnline.Dispose();

        UpdateVersion onlineVersionObj = new UpdateVersion();
		if(!onlineVersionObj.Parse(onlineVersion)) {
			DebugUtil.LogError("Parse Online Version Failed!");
			UpdateEnd(true);
			yield break;
		}

		// Only cold and update are compared. The cold number must match, because only update steps
		// can be patched.
		if(coldVersion > onlineVersionObj) {
			DebugUtil.LogWarning("local version higher than online!");
			UpdateEnd(true);
			yield break;
		} else if(coldVersion == onlineVersionObj) {
			UpdateEnd(true);
			yield break;
		} else if(onlineVersionObj.cold != coldVersion.cold) {
			UpdateEnd(false, "无法找到更新资源，请直接下载最新的应用");
			yield break;
		} else if(onlineVersionObj.update - coldVersion.update >= UPDATE_LIMIT) {
			UpdateEnd(false, "无法找到更新资源，请直接下载最新的应用");
			yield break;
		}

		ShowUpdateView();

		// Waits until the view callback has set updateView, so progress can be shown.
		while(updateView == null) {
			yield return new WaitForSeconds(0.009f);
		}

		DebugUtil.LogWarning("Start Update : local " + coldVersion.ToString() + "    online " + onlineVersionObj.ToString());

		Info("正在更新...");

		// 请求增量更新包
		string updateurl = config.url + string.Format("/updates/{0}-{1}", coldVersion.ToString(), onlineVersionObj.ToString());
		WWW updateGet = new WWW(updateurl);
        this.curWWW = updateGet;
		yield return updateGet;
		if(!string.IsNullOrEmpty(updateGet.error))
		{
            DebugUtil.LogError("update: " + updateurl + "   err:" + updateGet.error);
            this.curWWW = null;
			UpdateEnd(false, "更新包下载失败");
			updateGet.Dispose();
			yield break;
		}
        AssetBundle pkgBundle = null;
        try {
            Info("解压缩中...");
            // Any failure here, such as a missing bundle, a main asset that is not a TextAsset, or
            // a bad entry, goes through the catch path and is reported as an unpack failure.
            pkgBundle = updateGet.assetBundle;
            SavePkg((pkgBundle.mainAsset as TextAsset).bytes);
        } catch(Exception e) {
            DebugUtil.LogError("save pkg failed: " + e.Message + " " + e.StackTrace);
            this.curWWW = null;
            UpdateEnd(false, "更新包解压缩失败");
            if (pkgBundle != null) pkgBundle.Unload(false);
            updateGet.Dispose();
            yield break;
        }

		this.curWWW = null;

		// 存储新版本信息
		pkgBundle.Unload(false);
		updateGet.Dispose();
		coldVersion = onlineVersionObj;
		Driver.VersionShow = coldVersion.ToString();
		FileHelper.SaveFile(PathFilter.inst.devicePath + PathFilter.VERSION, coldVersion.ToString());
		UpdateEnd(true);
	}

	/// <summary>
	/// The layout is an Int32 entry count, then for each entry an Int32 byte length, a BinaryReader
	/// length-prefixed path, and that many bytes. The length comes before the path, so the read
	/// order must stay as written.
	/// </summary>
	private void SavePkg(byte[] bytes) {
		using (MemoryStream ms = new MemoryStream(bytes)) {
			using (BinaryReader reader = new BinaryReader(ms)) {
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++) {
					int length = reader.ReadInt32();
					string path = reader.ReadString();
					byte[] file = reader.ReadBytes(length);
                    string target = ResolvePkgEntryPath(PathFilter.inst.devicePath + PathFilter.PREFABS, path);
                    var dir = Path.GetDirectoryName(target);
                    if (!Directory.Exists(dir)) {
						Directory.CreateDirectory(dir);
					}
                    File.WriteAllBytes(target, file);
				}
			}
		}
	}

	/// <summary>
	/// Resolves entry against baseDir with a trailing separator, then throws IOException when the
	/// full path does not start with that root, for example an entry like ../x.
	/// </summary>
	private static string ResolvePkgEntryPath(string baseDir, string entry) {
		string root = Path.GetFullPath(baseDir);
		string sep = Path.DirectorySeparatorChar.ToString();
		if (!root.EndsWith(sep)) {
			root += sep;
		}
		string full = Path.GetFullPath(root + entry);
		if (!full.StartsWith(root, StringComparison.Ordinal)) {
			throw new IOException("package entry outside resource folder: " + entry);
		}
		return full;
	}

	/// <summary>
	/// Deletes the folder that holds the PREFABS path on the device, with its contents.
	/// </summary>
	private void DeleteDeviceAssets() {
		var dir = Path.GetDirectoryName(PathFilter.inst.devicePath + PathFilter.PREFABS);
		if(Directory.Exists(dir)) {
			Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// Sets the text that message returns when no download is running and the update has not ended.
	/// </summary>
	private void Info(String msg) {
        this.msg = msg;
        DebugUtil.Log(msg);
	}

	/// <summary>
	/// The delegate captures the msg parameter, not the field, so it shows the value reassigned
	/// below. Closing the alert quits the application. On success, onUpdateOk runs, so TryUpdate
	/// must have set it.
	/// </summary>
	private void UpdateEnd(bool success, string msg = null)
	{
        Action updateEnd = delegate
        {
            updateView.Alter(msg, () => Application.Quit());
        };
		if (!success) {
			Info("更新失败");
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                msg = "网络异常，请检查手机网络";
            } else {
                msg = "更新失败" + (msg == null ? "" : "，原因: " + msg);
            }
            if(updateView == null) {
                ShowUpdateView(updateEnd);
            } else {
                updateEnd();
            }
		} else {
            isEnd = true;
            this.onUpdateOk();
		}
	}

	/// <summary>
	/// Clears the login atlas's sprite material, if that atlas is loaded, before the loader
	/// destroys every resource it holds.
	/// </summary>
	public void ClearResources() {
        string viewName = "LoginViewAtlas";
        if (loader.IsUIAtlasLoaded(viewName)) {
            loader.GetUIAtlas(viewName, (obj) => {
                GameObject go = obj as GameObject;
                if (go != null) {
                    UIAtlas atlas = go.GetComponent<UIAtlas>();
                    if (atlas != null) {
                        atlas.spriteMaterial = null;
                    }
                }
            });
        }

        loader.DestroyAllResources();
	}

	/// <summary>
	/// 由于WWW对URL进行了编码,所以提前对其中的文件名进行解码再编码，以避免自动解码导致的服务器端错误。 
	/// </summary>
	/// <returns>The encode.</returns>
	/// <param name="url">URL.</param>
	public string UrlEncode(string url) {
		// With no '/', index is -1, so path is empty and the whole string is escaped as the file
		// name.
		int index = url.LastIndexOf('/');
		if(index >= url.Length) {
			return url;
		}

		string path = url.Substring(0, index + 1);
		string filename = url.Substring(index + 1);
		//以下编码规则与System.Uri.EscapeDataString一致。  
		filename = WWW.EscapeURL(filename).Replace("+", "%20");  
		// For example, "a/b c.txt" becomes "a/" plus "b%20c.txt".
		return path + filename;  
	}
}
