/*
 * Client side of the summon feature: the constructor binds each server sub-command of protocol 25
 * to a reply type and a handler. Public Resquest methods send sub-commands 1 to 6. Each handler
 * checks the reply's result and, on success, notifies observers under a fixed name, so nothing
 * reaches a view on a failed reply. curStarCache holds the last known star level, and 0 means
 * unknown.
 */
using UnityEngine;

public class FanXianModel : Model
{
    private SocketManager mSocketManager;

    /// <summary>
    /// A value of 0 makes ResquestOpenView ask the server. Any other value is sent straight to
    /// observers without a round trip.
    /// </summary>
    public int curStarCache = 0;
    /// <summary>
    /// The same reply type serves forced (2) and single (3) summons, but they notify under
    /// different names, so the controller can treat the forced case specially.
    /// </summary>
    public FanXianModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterProtocol(25, 1, typeof(GenuineEnergyListValue));
        mSocketManager.RegisterCallback(25, 1, GetGenuineViewCallBack , true);

        mSocketManager.RegisterProtocol(25, 2, typeof(GenuineEnergyCallOneValue));
        mSocketManager.RegisterCallback(25, 2, ForceSummonCallBack, true);

        mSocketManager.RegisterProtocol(25, 3, typeof(GenuineEnergyCallOneValue));
        mSocketManager.RegisterCallback(25, 3, SummonOneCallBack, true);

        mSocketManager.RegisterProtocol(25, 4, typeof(GenuineEnergyCallMushValue));
        mSocketManager.RegisterCallback(25,4,SummonMushCallBack,true);

        mSocketManager.RegisterProtocol(25, 5, typeof(GenuineEnergyObtainedValue));
        mSocketManager.RegisterCallback(25,5,SettingCallBack,true);

        mSocketManager.RegisterProtocol(25, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(25, 6, SelectSellQualityCallBack, true);
    }

    private void GetGenuineViewCallBack(ASObject response, ASObject request)
    {
        GenuineEnergyListValue value = response["data"] as GenuineEnergyListValue;
        if (ActionResult.Check(value.actionResult))
        {
            curStarCache = value.cur_star;
            NotifyAnObserver("GetViewInfo", curStarCache);
        }
    }

    /// <summary>
    /// Works like a cache: a nonzero star is returned at once through "GetViewInfo", and the server
    /// reply path goes through GetGenuineViewCallBack, which updates the cache before notifying.
    /// </summary>
    public void ResquestOpenView()
    {
        if (curStarCache == 0)
        {
            mSocketManager.PushMessage(25 , 1);
        }
        else
        {
            NotifyAnObserver("GetViewInfo", curStarCache);
        }
    }

    private void ForceSummonCallBack(ASObject response, ASObject request)
    {
        GenuineEnergyCallOneValue value = response["data"] as GenuineEnergyCallOneValue;
        if (ActionResult.Check(value.actionResult))
        {
            NotifyAnObserver("GetForceSummon", value);
        }
    }

    public void ResquestForceSummonView()
    {
        mSocketManager.PushMessage(25, 2);
    }

    private void SummonOneCallBack(ASObject response, ASObject request)
    {
        GenuineEnergyCallOneValue value = response["data"] as GenuineEnergyCallOneValue;
        if (ActionResult.Check(value.actionResult))
        {
            NotifyAnObserver("GetOneSummon", value);
        }
    }

    public void ResquestSummonOneView()
    {
        mSocketManager.PushMessage(25, 3);
    }

    private void SummonMushCallBack(ASObject response, ASObject request)
    {
        GenuineEnergyCallMushValue value = response["data"] as GenuineEnergyCallMushValue;
        if (ActionResult.Check(value.actionResult))
        {
            NotifyAnObserver("GetMushSummon", value);
        }
    }

    public void ResquestSummonMushView()
    {
        mSocketManager.PushMessage(25, 4);
    }

    private void SettingCallBack(ASObject response, ASObject request)
    {
        GenuineEnergyObtainedValue value = response["data"] as GenuineEnergyObtainedValue;
        if (ActionResult.Check(value.actionResult))
        {
            NotifyAnObserver("GetSettingView", value);
        }
    }

    public void ResquestOpenSettingView()
    {
        mSocketManager.PushMessage(25, 5);
    }

    /// <summary>
    /// This reply carries only a result, so observers of "SelectSellQuality" get null.
    /// </summary>
    private void SelectSellQualityCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("SelectSellQuality", null);
        }
    }

    /// <summary>
    /// type is the comma-separated list of toggle numbers that FanXianSettingPopup.close builds.
    /// </summary>
    public void RequestSelectSellQuality(string type)
    {
        ASObject request = new ASObject();
        request["sell_type"] = type;
        mSocketManager.PushMessage(25, 6,  request);
    }

}
