/*
 * Static wrappers over seven natively linked SDK functions: init, login view, logout, toolbar,
 * user centre, pay and an extra call. Each wrapper forwards its argument unchanged and does
 * nothing when running in the macOS editor, so editor sessions never reach the native library.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class LordenixAppStoreDll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();
    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();
    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();
    [DllImport("__Internal")]
    private static extern void U3DSDKToolBar(string type);
    [DllImport("__Internal")]
    private static extern void U3DSDKCenter(string type);
    /// <summary>
    /// Pay takes a single string, and nothing here builds or checks its format.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string param1);
    [DllImport("__Internal")]
    private static extern void U3DSDKExtraFuntion(string arg);

    public static void initSDK()
    {
        // Only the macOS editor is excluded; every other platform and editor still makes the
        // native call.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit();
        }
    }
    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogin();
        }
    }
    public static void logout()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogout();
        }
    }
    public static void toolbar(string type)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKToolBar(type);
        }
    }
    public static void center(string type)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKCenter(type);
        }
    }

    public static void sdkPay(string param1)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(param1);
        }
    }
    public static void sdkExtra(string extraArg)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKExtraFuntion(extraArg);
        }
    }
}
