/// <summary>
/// Holds the Java method names that FNSdk passes to the activity's Call method. Each constant must
/// equal, character for character, the name of a method on the Android activity, because the lookup
/// is by name at run time and a mismatch only shows when the call is made. MomoGetUserInfo serves
/// both the plain user-info call and the call that names another user. Several names, such as
/// showUserCenter and showBBS, also appear in FNSdkSupportFunction, which keys the Java side's
/// report of the features it supports.
/// </summary>
public class FNSdkAndroidFunction{
	
	public const string SetDebug = "setDebug";
	public const string SetAndroidCallbackUnityObjectName = "setAndroidCallbackUnityObjectName";
	public const string Login = "login";
	public const string Pay = "pay";
	public const string ShowUserCenter = "showUserCenter";
	public const string ShowBBS = "showBBS";
	public const string ShowGameCenter = "showGameCenter";
	public const string ShowFloatBar = "showFloatBar";
	public const string HideFloatBar = "hideFloatBar";
	public const string Logout = "logout";
	public const string SwitchUser = "switchUser";
	public const string ReleaseSDKAndExitApp = "releaseSDKAndExitApp";
	public const string ShowExitDialog = "showExitDialog";
	public const string CheckUpdate = "checkUpdate";
	public const string InitSupportFuncCallBackUnity = "initSupportFuncCallBackUnity";
	public const string QihooRegRealName = "qihooRegRealName";
	public const string QihooQueryAntiAddiction = "qihooQueryAntiAddiction";
	public const string UcShowVipPage = "ucShowVipPage";
	public const string MomoGetFriendList = "momoGetFriendList";
	public const string MomoGetUserInfo = "momoGetUserInfo";
	public const string MomoGetShareWithUiItent = "momoGetShareWithUiItent";
	public const string MomoShareToFeed = "momoShareToFeed";
	public const string MomoShareToFriend = "momoShareToFriend";
	public const string MomoShowUserCenterLogo = "momoShowUserCenterLogo";
	public const string MomoHideUserCenterLogo = "momoHideUserCenterLogo";
	public const string MomoShowUserCenter = "momoShowUserCenter";
	public const string MomoFeedback = "momoFeedback";

	public const string LogLoginFinish = "logLoginFinish";
	public const string LogSelectServer = "logSelectServer";
	public const string LogCreateRole = "logCreateRole";
	public const string LogEnterGame = "logEnterGame";
	public const string LogRoleLevel = "logRoleLevel";

}
