using System.Collections.Generic;

/// <summary>
/// This model caches the prison list and the captive heroes keyed by hero_id. It turns server
/// replies into observer notifications.
/// </summary>
public class WarHallModel : Model
{
    //模块
    private const int DEST = 3;
    //调用监狱界面[请求10100]
    private const int CMD_OPEN_PRISON = 12;
    //释放战俘[请求10102]
    private const int CMD_DELETE_PRISON = 13;
    //调用俘虏界面[请求10200]
    private const int CMD_OPEN_CAPTIVE = 14;
    //侦查敌国俘虏武将[请求10201]
    private const int CMD_SNOOP_CAPTIVE = 15;
    //参数 - uid
    private const string UID = "uid";
    //Socket管理
    private SocketManager mSocketManager;

    //监狱武将数据(武将Item显示)
    private PrisonListValue mPrisonHeroData;
    //俘虏武将数据
    private Dictionary<int, PrisonCaptiveListValue> mCaptiveHeroData;

    #region 控制器使用函数

    /// <summary>
    ///  构造函数
    /// </summary>
    public WarHallModel()
    {
        mCaptiveHeroData = new Dictionary<int, PrisonCaptiveListValue>();

        //获取Socket管理器实例
        mSocketManager = SocketManager.GetInstance();

        //[请求10100] 注册发送数据和返回数据类型
        mSocketManager.RegisterProtocol(WarHallModel.DEST, CMD_OPEN_PRISON, typeof(PresultPrisonListValue));
        //[请求10100]注册返回数据事件
        mSocketManager.RegisterCallback(WarHallModel.DEST, CMD_OPEN_PRISON, OpenPrisonViewCallBack, true);
        //[请求10102] 注册发送数据和返回数据类型
        mSocketManager.RegisterProtocol(WarHallModel.DEST, CMD_DELETE_PRISON, typeof(PresultPrisonListValue));
        //[请求10102]注册返回数据事件
        mSocketManager.RegisterCallback(WarHallModel.DEST, CMD_DELETE_PRISON, OpenPrisonViewCallBack, true);
        //[请求10200] 注册发送数据和返回数据类型
        mSocketManager.RegisterProtocol(WarHallModel.DEST, CMD_OPEN_CAPTIVE, typeof(PresultCaptiveListValue));
        //[请求10200] 注册返回数据事件
        mSocketManager.RegisterCallback(WarHallModel.DEST, CMD_OPEN_CAPTIVE, OpenCaptiveViewCallBack, true);
        //[请求10201] 注册发送数据和返回数据类型
        mSocketManager.RegisterProtocol(WarHallModel.DEST, CMD_SNOOP_CAPTIVE, typeof(PresultCaptiveListValue));
        //[请求10201] 注册返回数据事件
        mSocketManager.RegisterCallback(WarHallModel.DEST, CMD_SNOOP_CAPTIVE, OpenCaptiveViewCallBack, true);
    }

    #endregion

    #region 请求监狱界面数据(第一个界面)

    /// <summary>
    /// 监狱武将数据(武将Item显示)[控制器直接取用此数据]
    /// </summary>
    /// <value>The prison hero data cache.</value>
    public PrisonListValue PrisonHeroDataCache
    {
        get { return mPrisonHeroData; }
    }

    /// <summary>
    /// 请求监狱界面数据
    /// </summary>
    public void OpenPrisonView()
    {
        //[请求10100] 发送无参数
        mSocketManager.PushMessage(WarHallModel.DEST, CMD_OPEN_PRISON, null);
    }

    /// <summary>
    /// 请求监狱界面数据回调，初始化数据
    /// </summary>
    /// <param name="response">The response.</param>
    /// <param name="request">The request.</param>
    private void OpenPrisonViewCallBack(ASObject response, ASObject request)
    {
        // The cast is followed by an unchecked dereference, so the reply must hold a
        // PresultPrisonListValue under "data".
        PresultPrisonListValue result = response["data"] as PresultPrisonListValue;

        //检查合法性，显示提示
        if (ActionResult.Check(result.actionResult, false, true))
            //通知监听者请求成功
            NotifyAnObserver("OpenPrisonView", mPrisonHeroData = result.data);
    }

    /// <summary>
    /// 释放监狱武将
    /// </summary>
    /// <param name="uid">The uid.</param>
    public void DeletePrisonHero(int uid)
    {
        //[请求10102] 发送参数
        ASObject param = new ASObject();
        // The server identifies a prison record by uid here, not by hero_id.
        param[UID] = uid;

        mSocketManager.PushMessage(WarHallModel.DEST, CMD_DELETE_PRISON, param);
    }

    #endregion

    #region 请求俘虏界面数据(第二个界面)

    /// <summary>
    /// 俘虏武将数据
    /// </summary>
    /// <value>The captive hero data cache.</value>
    public Dictionary<int, PrisonCaptiveListValue> CaptiveHeroDataCache
    {
        get { return mCaptiveHeroData; }
        set { mCaptiveHeroData = value; }
    }

    /// <summary>
    /// Gets a value indicating whether [is captive hero red].
    /// </summary>
    /// <value><c>true</c> if [is captive hero red]; otherwise, <c>false</c>.</value>
    public bool IsCaptiveHeroRed
    {
        get
        {
            // This is true as soon as any captive has not been scouted yet. It stays false for an
            // empty or null cache.
            bool isRed = false;

            if (CaptiveHeroDataCache != null)
            {
                foreach (KeyValuePair<int, PrisonCaptiveListValue> pair in CaptiveHeroDataCache)
                {
                    //如果还没有侦查，则显示侦查提示的红色箭头
                    if ((isRed = pair.Value.isNotSnoop)) break;
                }
            }

            return isRed;
        }
    }

    /// <summary>
    /// 请求俘虏界面数据
    /// </summary>
    public void OpenCaptiveView()
    {
        //[请求10200] 发送无参数
        mSocketManager.PushMessage(WarHallModel.DEST, CMD_OPEN_CAPTIVE, null);
    }

    /// <summary>
    /// 请求俘虏界面数据回调，初始化数据
    /// </summary>
    /// <param name="response">The response.</param>
    /// <param name="request">The request.</param>
    private void OpenCaptiveViewCallBack(ASObject response, ASObject request)
    {
        PresultCaptiveListValue result = response["data"] as PresultCaptiveListValue;

        if (ActionResult.Check(result.actionResult, false, true))
        {
            // The dictionary is cleared and refilled rather than replaced, so references handed
            // out earlier see the new contents. Two captives with the same hero_id would make Add
            // throw.
            mCaptiveHeroData.Clear();

            if (result.data != null)
                foreach (PrisonCaptiveListValue captive in result.data)
                    mCaptiveHeroData.Add(captive.hero_id, captive);

            //通知监听者请求成功
            NotifyAnObserver("OpenCaptiveView", result.data);
        }
    }

    /// <summary>
    /// 侦查俘虏武将
    /// </summary>
    /// <param name="uid">The uid.</param>
    public void SnoopCaptiveHero(int uid)
    {
        //[请求10201] 发送参数
        ASObject param = new ASObject();
        param[UID] = uid;

        mSocketManager.PushMessage(WarHallModel.DEST, CMD_SNOOP_CAPTIVE, param);
    }

    #endregion
}
