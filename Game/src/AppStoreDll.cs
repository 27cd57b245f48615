/*
 * Static wrappers expose two natively linked functions, SDK setup and purchase by product id, and
 * skip the native call when running in the macOS editor.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class AppStoreDll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string productId);

    public static void initSDK()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit();
        }
    }
    public static void sdkPay(string productId)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(productId);
        }
    }
}
