/// <summary>
/// Keeps the red-dot signs (SignNode) of the session. A restart of the game drops it, so the new
/// session starts with no signs.
/// </summary>
public class SignManager
{
    private static SignManager mInstance;

    public static SignManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SignManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        mInstance = null;
    }
}
