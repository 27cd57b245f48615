/*
 * Turns SDK calls into C# events: init, login, logout and pay raise OnInitialize, OnLogin,
 * OnLogout and OnPurchase when subscribed, and the other calls do nothing. GetInstance lazily
 * creates one shared instance, and the Handler setter only stores the callback, which this class
 * never invokes.
 */
using System;
using UnityEngine;

public class MGPlatform : IPlatform
{
    public TypeEventHandler Callback;
    public System.EventHandler OnInitialize;
    public System.EventHandler OnLogin;
    public System.EventHandler OnLogout;
    public System.EventHandler OnPurchase;

    private static MGPlatform mInstance;
    public TypeEventHandler Handler
    {
        set { this.Callback = value; }
    }

    public static MGPlatform GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MGPlatform();
        }
        return mInstance;
    }

    public void U3DSDKInit()
    {
        if (OnInitialize != null)
        {
            OnInitialize(null, null);
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        if (OnLogin != null)
        {
            OnLogin(null, null);
        }
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
        if (OnPurchase != null)
        {
            // The sender is "roleId,serverCode": roleId 12 and server 3 give "12,3". The price and
            // parameter are dropped, and args is null.
            string result = roleId + "," + paramServerCode;
            OnPurchase(result, null);
        }
    }

    public void U3DSDKCenter()
    {
    }

    public void U3DSDKLogout()
    {
        if (OnLogout != null)
        {
            OnLogout(null, null);
        }
    }

    public void U3DSDKToolBar(string type = "")
    {
    }

    public void U3DSDKCenter(string type = "")
    {
    }

    public void U3DSDKExit()
    {
    }

    public void U3DSDKExtraFuntion(string arg = "")
    {
    }

    public void U3DTracking(int type = 0)
    {
    }

    public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
    {
    }
}
