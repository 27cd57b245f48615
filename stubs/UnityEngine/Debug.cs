// Stand-in for the Unity engine: Debug, writing the log to stdout.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        internal static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }
}
