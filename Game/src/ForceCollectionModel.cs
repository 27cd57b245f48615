/*
 * Wraps the two server messages behind the force-collection panel: protocol 3/9 opens it and 3/10
 * buys num units. Both replies decode to PresultForceCollectionValue, and only when
 * ActionResult.Check passes is the value stored, ToDay set to the server day of month, and
 * observers notified under "open_force_collection" or "force_collection"; a failed check notifies
 * no one.
 */
using UnityEngine;

public class ForceCollectionModel : Model {
    private SocketManager mSocketManager;
    private int mToDay;
    public PresultForceCollectionValue mPresultForceCollectionValue;

    /// <summary>
    /// Each protocol pair gets its decode type and reply callback here, before any message can be
    /// sent.
    /// </summary>
    public ForceCollectionModel() {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(3, 9, typeof(PresultForceCollectionValue));
        mSocketManager.RegisterCallback(3, 9, GetOpenForceCollectionInfo);
        mSocketManager.RegisterProtocol(3, 10, typeof(PresultForceCollectionValue));
        mSocketManager.RegisterCallback(3, 10, GetForceCollectionInfo);
    }

    /// <summary>
    /// Day of month from server time at the last accepted reply; 0 until one arrives.
    /// </summary>
    public int ToDay {
        get {
            return mToDay;
        }
    }

    /// <summary>
    /// 请求打开强征界面
    /// </summary>
    public void OpenForceCollection() {
        mSocketManager.PushMessage(3, 9);
    }

    private void GetOpenForceCollectionInfo(ASObject response, ASObject request) {
        PresultForceCollectionValue value = response["data"] as PresultForceCollectionValue;
        if (ActionResult.Check(value.actionResult, false, true)) {
            mPresultForceCollectionValue = value;
            mToDay = TimeHelper.GetServerTime(TimeHelper.ticks).Day;
            NotifyAnObserver("open_force_collection", value);
        }
    }

    /// <summary>
    /// 请求强征
    /// </summary>
    /// <param name="num">Number.</param>
    public void ForceCollection(int num) {
        ASObject asObject = new ASObject();
        // The server receives the player id and the purchase count.
        asObject["playerId"] = GlobalModel.GetUser().id;
        asObject["num"] = num;
        mSocketManager.PushMessage(3, 10, asObject);
    }

    private void GetForceCollectionInfo(ASObject response, ASObject request) {
        PresultForceCollectionValue value = response["data"] as PresultForceCollectionValue;
        if (ActionResult.Check(value.actionResult, false, true)) {
            mPresultForceCollectionValue = value;
            mToDay = TimeHelper.GetServerTime(TimeHelper.ticks).Day;
            NotifyAnObserver("force_collection", value);
        }
    }

}
