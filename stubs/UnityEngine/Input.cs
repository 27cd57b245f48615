// Stand-in for the Unity engine: Input, with no device: nothing is pressed or touched unless Engine.SetKey holds a key.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> sDown = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetKey(KeyCode key)
        {
            return sDown.ContainsKey(key);
        }

        // True in the first frame the key is held.
        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return sDown.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        internal static void Set(KeyCode key, bool down)
        {
            if (!down) sDown.Remove(key);
            else if (!sDown.ContainsKey(key)) sDown[key] = Time.frameCount + 1;
        }

        internal static void Clear()
        {
            sDown.Clear();
        }
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Ended = 3
    }
}
