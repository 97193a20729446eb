// Stand-in for the Unity player's main loop, which the host drives: Frame runs one frame
// (Update on every active behaviour, then the routines); Reset empties the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Player
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static float time;

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            if (wait != null) r.until = time + wait.seconds;
            return true;
        }

        static bool Ready(Routine r)
        {
            WWW www = r.body.Current as WWW;
            return www != null ? www.isDone : time >= r.until;
        }

        /// <summary>Runs one frame; true while a routine is still running.</summary>
        public static bool Frame()
        {
            time += 1 / 60f;
            foreach (MonoBehaviour b in Object.all.OfType<MonoBehaviour>().ToArray())
                if (b != null && b.gameObject.activeInHierarchy) b.Call("Update", null);
            foreach (Routine r in routines.ToArray())
                if (r.owner == null || (Ready(r) && !Step(r))) routines.Remove(r);
            return routines.Count > 0;
        }

        public static void Reset()
        {
            foreach (Object o in Object.all.ToArray())
                Object.Destroy(o);
            routines.Clear();
            Application.quitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
