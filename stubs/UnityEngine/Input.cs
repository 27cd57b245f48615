// Stand-in for the Unity engine: Input, with no device: nothing is pressed or touched, but for a tap the Player makes (Engine.Tap).
namespace UnityEngine
{
    public static class Input
    {
        // The tap of this frame: one touch ending at this screen point
        internal static bool sTapped;
        internal static Vector3 sTap;

        public static Vector3 mousePosition
        {
            get { return sTapped ? sTap : Vector3.zero; }
        }

        public static int touchCount
        {
            get { return sTapped ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (sTapped && index == 0) return new Touch { phase = TouchPhase.Ended };
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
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
