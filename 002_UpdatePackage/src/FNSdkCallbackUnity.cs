/*
 * Receives results that the Java side of the platform SDK sends back. Each public method takes one
 * string and is reached by name on the GameObject whose name Awake registers with FNSdk. Login
 * replies are parsed into FNSdk's static fields, and then the static Action hooks on FNSdk are
 * run; most other replies are only written to CallbackMsg. A table of optional platform features
 * starts with eight entries set to false and is updated from a packed reply. Because of that,
 * IsSupportFunction answers false until the Java side reports otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class FNSdkCallbackUnity : MonoBehaviour
{
    private Dictionary<String, bool> _supportFunction;
    public static FNSdkCallbackUnity Instance;
    public static Char SeparatorChar = Convert.ToChar(1);

    /// <summary>
    /// Sets the static Instance and fills the feature table, then turns SDK debug off and registers
    /// this GameObject's name as the callback target.
    /// </summary>
    public void Awake()
    {
        Instance = this;
        InitSupportFunction();
        if (FNSdk.Instance() != null)
        {
            FNSdk.Instance().SetDebug("false");
            FNSdk.Instance().SetAndroidCallbackUnityObjectName(this.gameObject.name);
        }
    }

    void InitSupportFunction()
    {
        _supportFunction = new Dictionary<string, bool>();
        _supportFunction.Add(FNSdkSupportFunction.FUNC_hideFloatBar,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_logout,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showBBS,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showFloatBar,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showGameCenter,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showPlatformExitDialog,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showUserCenter,false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_switchUser,false);
    }

    public String CallbackMsg = "";

    public void FnSdkInitFailed(String msg)
    {
        CallbackMsg = "Function name : FnSdkInitFailed, msg:" + msg;
    }

    public void BackDeviceInfo(String msg)
    {
        FNSdk.deviceInfo = msg;
    }

    public void BackUserName(String msg)
    {
        FNSdk.userName = msg;
    }

    public void LoginComplete(String msg)
    {
        Debug.Log("----LoginComplete----"+msg);
        CallbackMsg = "Function name : LoginComplete, msg:" + msg;

        // Regex.Split treats the pattern as the literal text |@#. For example, 42|@#x|@#7|@#tag
        // gives userId 42, ext x, platformId 7 and platformTag tag. With fewer than four parts
        // nothing is stored, the flag is left as it was and no hook runs.
        string[] result = System.Text.RegularExpressions.Regex.Split(msg, "\\|@#");
        if (result.Length >= 4)
        {
            FNSdk.userId = result[0];
            FNSdk.ext = result[1];
            FNSdk.platformId = result[2];
            FNSdk.platformTag = result[3];
            FNSdk.Instance().LogLoginFinish(FNSdk.userId);
            FNSdk.isLoginSucceed = true;

            if(FNSdk.onAuthorize!=null)
            {
                FNSdk.onAuthorize();
            }

        }
    }

    public void LoginError(String msg)
    {
        Debug.Log("----LoginError----");
        CallbackMsg = "Function name : LoginError, msg:" + msg;

        // onAuthorize is the same hook that runs on success, so handlers must check this flag, now
        // false.
        FNSdk.isLoginSucceed = false;

        if(FNSdk.onAuthorize!=null)
        {
            FNSdk.onAuthorize();
        }


    }

    public void LoginOutSuccess(String msg)
    {
        Debug.Log("----LoginOutSuccess----");
        CallbackMsg = "Function name : LoginOutSuccess, msg:" + msg;

        if(FNSdk.onLoginOutSuccess!=null)
        {
            FNSdk.onLoginOutSuccess();
        }

    }

    public void LoginCancel(String msg)
    {
        Debug.Log("----LoginCancel----"+FNSdk.onLoginCancel);

        if(FNSdk.onLoginCancel!=null)
        {
            FNSdk.onLoginCancel();
        }
    }

    public void FnSdkNotNewVersion(String msg)
    {
        CallbackMsg = "Function name : FnSdkNotNewVersion, msg:" + msg;
    }

    public void FnSdkPaySuccess(String msg)
    {
        CallbackMsg = "Function name : FnSdkPaySuccess, msg:" + msg;
    }

    public void FnSdkInitSupprotFunction(String msg)
    {
        CallbackMsg = "Function name : FnSdkInitSupprotFunction, msg:" + msg;
        // The reply alternates names and values: showBBS, separator, true, separator, logout,
        // separator, false sets showBBS to supported and logout to unsupported. Only the exact
        // text true counts as supported, and names missing from the table are added to it.
        String[] result = msg.Split(SeparatorChar);
        for (int i = 0; i < result.Length; i += 2)
        {
            String functionName = result[i];
            String bol = result[i + 1];
            bool isSupport = (bol=="true");
            if (_supportFunction.ContainsKey(functionName))
            {
                _supportFunction[functionName] = isSupport;
            }
            else
            {
                _supportFunction.Add(functionName, isSupport);
            }
        }
    }

    public bool IsSupportFunction(String functionName)
    {
        if (_supportFunction.ContainsKey(functionName))
        {
            return _supportFunction[functionName];
        }
        else
        {
            return false;
        }
    }
}
