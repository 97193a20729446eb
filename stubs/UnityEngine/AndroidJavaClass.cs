// Stand-in for UnityEngine.AndroidJavaClass: only com.unity3d.player.UnityPlayer, whose
// currentActivity is the SDK's stand-in, and its UnitySendMessage.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject();
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(object)activity : default(T);
        }

        /// <summary>What the Android side calls to deliver a message to a named object.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject go = GameObject.Find(gameObjectName);
            if (go != null) go.SendMessage(methodName, message);
        }
    }
}
