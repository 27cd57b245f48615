// Stand-in for the NGUI toolkit: RealTime, frame time that ignores Time.timeScale (for UI motion while the game is paused).
using UnityEngine;

public static class RealTime
{
    /// <summary>Seconds since the last frame, not scaled by Time.timeScale.</summary>
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
