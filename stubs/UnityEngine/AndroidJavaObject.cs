// Stand-in for UnityEngine.AndroidJavaObject. The activity it gives stands for the platform's
// sign-in and billing SDK: it prints and records each call and answers nothing by itself (it never
// reports a payment); answers come only through AndroidJavaClass.UnitySendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android call: " + methodName + "(" + string.Join(", ", args.Select(a => "" + a)) + ")");
            calls.Add(new KeyValuePair<string, object[]>(methodName, args));
        }
    }
}
