/*
 * Names the optional platform features that FNSdkCallbackUnity tracks; the names must match those
 * in the Java side's support reply.
 */
using System;
public class FNSdkSupportFunction
{
    public static String FUNC_showUserCenter ="showUserCenter";
	public static String FUNC_showGameCenter = "showGameCenter";
	public static String FUNC_showFloatBar = "showFloatBar";
	public static String FUNC_hideFloatBar = "hideFloatBar";
	public static String FUNC_logout = "logout";
	public static String FUNC_switchUser = "switchUser";
	public static String FUNC_showBBS = "showBBS";
	public static String FUNC_showPlatformExitDialog = "showPlatformExitDialog";
}
