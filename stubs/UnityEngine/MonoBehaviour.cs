// Stand-in for UnityEngine.MonoBehaviour: a script, whose routines the Player runs.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Player.StartRoutine(this, routine);
        }
    }
}
