/*
 * Forwards calls from Unity into the Android activity that hosts the game. One lazily created
 * instance binds the activity's Call method once. Each public method then passes a fixed Java
 * method name from FNSdkAndroidFunction, plus its arguments, through that binding. Results do not
 * come back as return values: the Java side reports them to the GameObject named through
 * SetAndroidCallbackUnityObjectName, and FNSdkCallbackUnity stores them in the static fields kept
 * here. The Log methods report game-flow steps, and FNSdkCallbackUnity sends LogLoginFinish itself
 * once a login succeeds.
 */
using System;
using UnityEngine;

public class FNSdk  
{
#region CallAndroid
	/// <summary>
	/// Has the same shape as AndroidJavaObject.Call(string, params object[]), so the activity's
	/// Call method can be stored as this delegate and invoked by name.
	/// </summary>
	private delegate void CallAndroid(string funname,params object[] args);
#endregion

	static FNSdk _instance;
	CallAndroid _callAndroid;

	/// <summary>
	/// Creates the instance on first use and returns that same object afterwards; the first call is
	/// the one that reaches into Java, through the constructor.
	/// </summary>
	public static FNSdk Instance()
	{
		if (null == _instance)
		{
			_instance = new FNSdk();
		}

		return _instance;
	}
	
	public FNSdk()
	{
		InitJavaFunction();
	}

	void InitJavaFunction()
	{
		// Gets the activity Unity runs in through UnityPlayer.currentActivity and keeps a delegate
		// to its Call method, so every later Java method name is looked up on that activity.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		_callAndroid = jo.Call;
	}

	/// <summary>
	/// Does nothing when no delegate was bound. The args array is handed on as the array itself, so
	/// Java receives each element as a separate argument, in the given order.
	/// </summary>
	void CallFnSdkAndroidFunction(string funname,params object[] args)
	{
		if(_callAndroid!=null)
		{
			_callAndroid(funname,args);
		}
	}

	public void SetDebug(string isDebug)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.SetDebug,isDebug);
	}

	/// <summary>
	/// Java sends its results to the GameObject named here; FNSdkCallbackUnity.Awake passes its own
	/// name, so its one-string methods receive them.
	/// </summary>
	public void SetAndroidCallbackUnityObjectName(string gameObjectName)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.SetAndroidCallbackUnityObjectName,gameObjectName);
	}
	
	/**
	 * 登录功能
	 * */
	public void Login()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.Login);
	}

	/**
	 * 支付功能
	 * */
	public void Pay(string productName ,string productDesc,
	                 string price ,string productCount,int rate,
	                 string productId,string coinName,string serverId,
	                 string roleName,string roleId,string level,string callbackInfo)
	{
		// The twelve arguments go over in exactly this order, with rate as an int and the rest as
		// strings, and must line up with the Java pay method's parameters.
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.Pay,productName ,productDesc,
		                      price ,productCount,rate,productId,coinName,serverId,
		                      roleName,roleId,level,callbackInfo);
	}
	/**
	 * 显示用户中心界面
	 * */
	public void ShowUserCenter()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.ShowUserCenter);
	}
	
	/***
	 * 显示平台中心界面（360）
	 */
	public void ShowGameCenter()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.ShowGameCenter);
	}
	
	/***
	 * 显示平台论坛界面（360）
	 */
	public void ShowBBS()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.ShowBBS);
	}
	
	public void ShowExitDialog()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.ShowExitDialog);
	}

	public void ShowFloatBar()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.ShowFloatBar);
	}

	public void HideFloatBar()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.HideFloatBar);
	}

	public void Logout()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.Logout);
	}

	public void SwitchUser()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.SwitchUser);
	}

	public void ReleaseSDKAndExitApp()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.ReleaseSDKAndExitApp);
	}

	public void CheckUpdate()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.CheckUpdate);
	}

	public void InitSupportFuncCallBackUnity()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.InitSupportFuncCallBackUnity);
	}

	public void QihooRegRealName()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.QihooRegRealName);
	}


	public void QihooQueryAntiAddiction()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.QihooQueryAntiAddiction);
	}

	public void UcShowVipPage()
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.UcShowVipPage);
	}

	public void MomoGetFriendList(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoGetFriendList);
	}
	
	public void MomoGetUserInfo(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoGetUserInfo);
	}

	/// <summary>
	/// Uses the same Java method name as MomoGetUserInfo, adding the other user's id as the single
	/// argument.
	/// </summary>
	public void MomoGetOtherUserInfo(string otherUserId){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoGetUserInfo,otherUserId);
	}
	
	public void MomoGetShareWithUiItent(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoGetShareWithUiItent);
	}
	
	public void MomoShareToFeed(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoShareToFeed);
	}
	
	public void MomoShareToFriend(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoShareToFriend);
	}
	public void MomoShowUserCenterLogo(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoShowUserCenterLogo);
	}
	
	public void MomoHideUserCenterLogo(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoHideUserCenterLogo);
	}
	
	public void MomoShowUserCenter(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoShowUserCenter);
	}
	
	public void MomoFeedback(){
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.MomoFeedback);
	}

	/// <summary>
	/// FNSdkCallbackUnity sets this to true after LoginComplete parses a full reply and to false in
	/// LoginError; onAuthorize runs in both cases, so a handler reads this flag to tell them apart.
	/// </summary>
	public static bool isLoginSucceed = false;
	public static Action onAuthorize = null;
	public static Action onLoginOutSuccess = null;
	public static Action onLoginCancel = null;

	/// <summary>
	/// userId comes from LoginComplete's parsed reply; userName and deviceInfo come from the
	/// BackUserName and BackDeviceInfo callbacks in FNSdkCallbackUnity.
	/// </summary>
	public static string userId;
	public static string userName;
	public static string serverId;
	public static string serverName;
	public static string roleId;
	public static string roleName;

	/// <summary>
	/// platformId, platformTag and ext are the third, fourth and second fields of the login reply
	/// parsed in LoginComplete.
	/// </summary>
	public static string platformId;
	public static string platformTag;
	public static string ext;
	public static string signStr;
	public static string deviceInfo;

	public void LogLoginFinish(string userId)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.LogLoginFinish,userId);
	}
	/**
	 * 进入选区界面
	 */
	public void LogSelectServer(string roleLevel,string userName,string serverId)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.LogSelectServer,roleLevel,userName,serverId);
	}
	/**
	 * 过场剧情播完，进入创建角色阶段
	 */
	public void LogCreateRole(string roleId,string roleName,string serverId,string serverName)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.LogCreateRole,roleId,roleName,serverId,serverName);
	}
	/**
	 * 进入到游戏中
	 */
	public void LogEnterGame(string roleId,string roleName,string roleLevel,string serverId,string serverName)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.LogEnterGame,roleId,roleName,roleLevel,serverId,serverName);
	}

	public void LogRoleLevel(string roleLevel,string serverId)
	{
		CallFnSdkAndroidFunction(FNSdkAndroidFunction.LogRoleLevel,roleLevel,serverId);
	}
}
