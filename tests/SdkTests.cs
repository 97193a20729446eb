/*
 * Checks how FNSdk drives the Android activity and how SDK replies reach the game. Every Java call
 * is recorded in the calls list of the currentActivity object as a method name with its arguments.
 * Replies are faked with AndroidJavaClass.UnitySendMessage aimed at the GameMain object. Building
 * the scene in the constructor already issues the start-up calls. FNSdk's static handlers and user
 * fields are cleared, so one test's login cannot show in another.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>FNSdk's calls to the activity, and the SDK's answers through UnitySendMessage to GameMain's object.</summary>
public class SdkTests : World
{
    /// <summary>
    /// Each entry is a method name paired with the argument array it was called with.
    /// </summary>
    readonly List<KeyValuePair<string, object[]>> calls =
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").calls;
    readonly FNSdkCallbackUnity callback;

    public SdkTests()
    {
        // MakeScene already issues the start-up calls that the first test checks, so later tests
        // clear calls before acting.
        callback = Program.MakeScene().GetComponent<FNSdkCallbackUnity>();
        FNSdk.onAuthorize = FNSdk.onLoginOutSuccess = FNSdk.onLoginCancel = null;
        FNSdk.userId = FNSdk.ext = FNSdk.platformId = FNSdk.platformTag = null;
        FNSdk.isLoginSucceed = false;
    }

    static void Send(string method, string message)
    {
        // The message goes to the object named GameMain, with the method and message string as the
        // SDK would send them.
        AndroidJavaClass.UnitySendMessage("GameMain", method, message);
    }

    [Fact]
    public void Start_RegistersTheCallbackObject_AndAsksForTheSupportedFunctions()
    {
        // Exactly four calls, in this order. setDebug receives the string "false", not a bool, and
        // initSupportFuncCallBackUnity receives no arguments.
        Assert.Equal(new[] { "setDebug", "setAndroidCallbackUnityObjectName", "initSupportFuncCallBackUnity", "checkUpdate" }, calls.Select(c => c.Key));
        Assert.Equal(new object[] { "false" }, calls[0].Value);
        Assert.Equal(new object[] { "GameMain" }, calls[1].Value);
        Assert.Empty(calls[2].Value);
    }

    [Fact]
    public void Pay_SendsTwelveArgumentsInOrder_AndMomoOtherUserGoesToMomoGetUserInfo()
    {
        calls.Clear();
        // All twelve Pay arguments must reach the pay call unchanged and in order. The fifth stays
        // a boxed int, as the next checks show.
        FNSdk.Instance().Pay("gem", "desc", "6", "1", 10, "p1", "coin", "s1", "role", "r1", "9", "cb");
        FNSdk.Instance().MomoGetOtherUserInfo("u42");

        Assert.Equal("pay", calls[0].Key);
        Assert.Equal(new object[] { "gem", "desc", "6", "1", 10, "p1", "coin", "s1", "role", "r1", "9", "cb" }, calls[0].Value);
        Assert.IsType<int>(calls[0].Value[4]);
        Assert.Equal("momoGetUserInfo", calls[1].Key);
        Assert.Equal(new object[] { "u42" }, calls[1].Value);
    }

    [Fact]
    public void LoginComplete_FillsTheUser_WithFourFieldsOnly()
    {
        int authorized = 0;
        FNSdk.onAuthorize = () => authorized++;

        // The message is split on "|@#". With three fields, it is ignored: no user is set and
        // onAuthorize does not run.
        Send("LoginComplete", "u1|@#e1|@#p1");
        Assert.Null(FNSdk.userId);
        Assert.Equal(0, authorized);

        calls.Clear();
        // With four fields, the user, ext, platform id and tag are filled and login is marked
        // successful. onAuthorize runs once and a single logLoginFinish call carries the user id.
        Send("LoginComplete", "u1|@#e1|@#p1|@#tag");
        Assert.Equal(new[] { "u1", "e1", "p1", "tag" }, new[] { FNSdk.userId, FNSdk.ext, FNSdk.platformId, FNSdk.platformTag });
        Assert.True(FNSdk.isLoginSucceed);
        Assert.Equal(1, authorized);
        Assert.Equal("logLoginFinish", calls.Single().Key);
        Assert.Equal(new object[] { "u1" }, calls.Single().Value);

        // LoginError clears isLoginSucceed but still calls onAuthorize, so the count goes from 1
        // to 2.
        Send("LoginError", "denied");
        Assert.False(FNSdk.isLoginSucceed);
        Assert.Equal(2, authorized);
    }

    [Fact]
    public void LogoutCancelAndInfo_ReachTheirHandlers()
    {
        List<string> seen = new List<string>();
        FNSdk.onLoginOutSuccess = () => seen.Add("out");
        FNSdk.onLoginCancel = () => seen.Add("cancel");

        // LoginOutSuccess and LoginCancel run their handlers in the order sent. BackDeviceInfo and
        // BackUserName only store their text on FNSdk.
        Send("LoginOutSuccess", "");
        Send("LoginCancel", "");
        Send("BackDeviceInfo", "phone");
        Send("BackUserName", "bob");

        Assert.Equal(new[] { "out", "cancel" }, seen);
        Assert.Equal("phone", FNSdk.deviceInfo);
        Assert.Equal("bob", FNSdk.userName);
    }

    [Fact]
    public void SupportedFunctions_OnlyTrueEnables_AndUnknownNamesAreAdded()
    {
        char sep = FNSdkCallbackUnity.SeparatorChar;
        // Names and values alternate around SeparatorChar. "showBBS" gets "TRUE" and stays off, so
        // only the exact text "true" enables a function. "vip" is not a known name but is added
        // and enabled. "switchUser" is not sent and reads false, and so does a name never seen.
        Send("FnSdkInitSupprotFunction", "logout" + sep + "true" + sep + "showBBS" + sep + "TRUE" + sep + "vip" + sep + "true");

        Assert.True(callback.IsSupportFunction("logout"));
        Assert.False(callback.IsSupportFunction("showBBS"));
        Assert.True(callback.IsSupportFunction("vip"));
        Assert.False(callback.IsSupportFunction("switchUser"));
        Assert.False(callback.IsSupportFunction("never"));
    }
}
