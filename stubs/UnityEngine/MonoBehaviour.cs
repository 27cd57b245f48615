// Stand-in for the Unity engine: MonoBehaviour, the base of the project's behaviours (coroutines, Invoke; Awake/Start/Update... are found by reflection).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mEnableCalled;

        /// <summary>Runs the routine to its first yield now, then on in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>Calls the method (private too) after TIME seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
