/// <summary>
/// Lazily created singleton that holds no state and does nothing beyond returning its instance.
/// </summary>
public class BundleManager
{
    public static BundleManager mInstance;

    public BundleManager()
    {

    }

    public static BundleManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new BundleManager();
        }
        return mInstance;
    }
}
