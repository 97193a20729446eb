// Stand-in for UnityEngine.Application: the host sets the paths; Quit asks the host's loop to stop.
namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath;
        public static string persistentDataPath;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool quitRequested { get; internal set; }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }
    }
}
