using UnityEngine;

/// <summary>
/// The game's log. Every message goes to the engine log; while Config.IsLog is on (the debug
/// "Show Log" button) it is also shown on screen through NGUIDebug.
/// </summary>
public class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
        if (Config.IsLog)
        {
            NGUIDebug.Log(message == null ? "null" : message.ToString());
        }
    }
}
