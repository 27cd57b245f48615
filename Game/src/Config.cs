using UnityEngine;
using System;

#region 平台目标
public enum PlatformTarget {
	/// <summary>
	/// 测试
	/// </summary>
	Test = 1,
	/// <summary>
	/// 联动皮肤
	/// </summary>
	Skin = 2,
	/// <summary>
	/// 发布包
	/// </summary>
	Release = 3,
	/// <summary>
	/// 自更新包
	/// </summary>
	Update = 4,
	/// <summary>
	/// UC
	/// </summary>
	Uc = 5,
	/// <summary>
	/// 360助手服
	/// </summary>
	S360 = 6,
	/// <summary>
	/// 豌豆荚
	/// </summary>
	WanDouJia = 7,
	/// <summary>
	/// 当乐渠道
	/// </summary>
	DangLe = 8,
	/// <summary>
	/// 百度助手
	/// </summary>
	BaiDu = 9,
	/// <summary>
	/// 华为渠道
	/// </summary>
	HuaWei = 10,
	/// <summary>
	/// 租号平台
	/// </summary>
	ZuHao = 11,
	/// <summary>
	/// 唯牛平台
	/// </summary>
	WeiNiu = 12,
	/// <summary>
	/// UC皮肤
	/// </summary>
	UcSkin = 13,
	/// <summary>
	/// 腾讯应用宝
	/// </summary>
	YingYongBao = 14,
	/// <summary>
	/// 安兔兔
	/// </summary>
	AnTuTu = 15,
	/// <summary>
	/// 沙巴克渠道
	/// </summary>
	ShaBaKe = 17,
	/// <summary>
	/// 联想渠道
	/// </summary>
	Lenovo = 18,
	/// <summary>
	/// 魅族渠道
	/// </summary>
	MeiZu = 19,
	/// <summary>
	/// OPPO渠道
	/// </summary>
	OPPO = 20,
	/// <summary>
	/// 应用汇渠道
	/// </summary>
	YingYongHui = 21,
	/// <summary>
	/// 小米渠道
	/// </summary>
	Xiaomi = 22,
	/// <summary>
	/// VIVO渠道
	/// </summary>
	VIVO = 23,
	/// <summary>
	/// 分配APK地址
	/// </summary>
	ApkAddress = 24,
	/// <summary>
	/// 阿里应用商店
	/// </summary>
	AliYunOS = 25,
    /// <summary>
    /// 码上玩渠道
    /// </summary>
    MaShangWan = 26,
    /// <summary>
    /// 华为精确渠道
    /// </summary>
    HuaWeiSp = 30,
	/// <summary>
	/// 哇嘎游戏
	/// </summary>
	VaGa = 74,
	/// <summary>
	/// 蓝剑数码渠道
	/// </summary>
	LanJian = 29,
	/// <summary>
	/// 蓝剑备用渠道
	/// </summary>
	LanJian2 = 31,
	/// <summary>
	/// 金立渠道服
	/// </summary>
	JinLi = 32,
	/// <summary>
	/// 手游之家渠道
	/// </summary>
	ShouYouZhi = 33,
    /// <summary>
    /// 盛趣金立渠道
    /// </summary>
    ShengQu = 34,
	/// <summary>
	/// 金立备用
	/// </summary>
	JinLi1 = 35,
	/// <summary>
	/// 猫牛渠道
	/// </summary>
	MaoNiu = 36,
	/// <summary>
	/// 谷歌
	/// </summary>
	Google,
	/// <summary>
	/// IOS平台
	/// </summary>
	Ios,
	/// <summary>
	/// 小米渠道测试
	/// </summary>
	XmTest,
	/// <summary>
	/// 猫牛IOS
	/// </summary>
	MaoNiuIos,
	Native, Tencent, AppStore, LordenixAppStore, LordenixGoogle, WINDOWS
}
#endregion

/// <summary>
/// Global static state shared by the whole game; nothing here is thread-guarded, and values are set
/// at runtime by other code.
/// </summary>
public class Config {
	//设计分辨率
	public const int DesignWidth = 1280;
	/// <summary>
	/// Design resolution 1280x720; 720/1280 = 0.5625 is the default Aspect below.
	/// </summary>
	public const int DesignHeight = 720;
	
	/// <summary>
	/// Heights in design-resolution pixels.
	/// </summary>
	public const int NotificationHeight = 50;
	public const int NavigationHeight = 120;

	//IOS越狱提示ID
	public static int GameId;

	/// <summary>
	/// 材质缩放比
	/// </summary>
	public static float RealWidth = DesignWidth;
	/// <summary>
	/// Start equal to the design size until runtime code measures the real screen.
	/// </summary>
	public static float RealHeight = DesignHeight;
	
	public static float GameScale = 1;
	/// <summary>
	/// Height over width of the design resolution: 720 / 1280 = 0.5625.
	/// </summary>
	public static float Aspect = 0.5625f;
	public static float ScreenScale = 1;

	/// <summary>
	/// All empty until filled at startup, so code reading them earlier sees "".
	/// </summary>
	public static string AppID = string.Empty;
	public static string Version = string.Empty;
	public static string Platform = string.Empty;
	public static string Channel = string.Empty;
	
	/// <summary>
	/// 服务器地址
	/// </summary>
	public static string Host = string.Empty;
	
	/// <summary>
	/// 测试状态
	/// </summary>
	public static bool IsDebug = false;

	/// <summary>
	/// 能否切换语言(出现语言选择界面)
	/// </summary>
	public static bool canChangeLanguage = true;
	
	/// <summary>
	/// 语言(参见XmlLanguageConfig.xml)
	/// </summary>
	public static string Language = "en";

	/// <summary>
	/// 初始化游戏标示
	/// </summary>
	public static bool IsInitGame = false;
	
	/// <summary>
	/// 是否检查过热更新
	/// </summary>
	public static bool IsCheckHot = false;

	/// <summary>
	/// 是否加载过Xml
	/// </summary>
	public static bool IsLoadXml = false;
	
	/// <summary>
	///	日志模式
	/// </summary>
	public static bool IsLog = false;
	
	/// <summary>
	/// 是否登录中
	/// </summary>
	public static bool IsLogined = false;

	/// <summary>
	/// 是否游客
	/// </summary>
	public static bool IsTourist = true;
	
	/// <summary>
	/// Default true; this flag has no documented meaning and is used as-is elsewhere.
	/// </summary>
	public static bool IsCreate = true;
	
	/// <summary>
	/// 账户名
	/// </summary>
	public static string UserAccount = string.Empty;

	/// <summary>
	/// XmlHot文件的版本
	/// </summary>
	public static int HotConifg = 0;
	/// <summary>
	/// 大版本更新版本判断
	/// </summary>
	public static int HotVersion = 0;

	/// <summary>
	/// 平台目标
	/// </summary>
	public static PlatformTarget Target = PlatformTarget.Test;

	/// <summary>
	/// Asset路径
	/// </summary>
	public static string AssetPath = string.Empty;

	/// <summary>
	/// 热更新总资源大小 byte
	/// </summary>
	public static uint FileSize = 0;
	
	//游戏保存的地图的尺寸
	public static int MapSize = 12;

	/// <summary>
	/// 请求超时时间
	/// </summary>
	public static int Timeout = 30;

	/// <summary>
	/// 程序进入后台多少秒断开服务器
	/// </summary>
	public static int BackTimeout = 600;

	/// <summary>
	/// 登陆界面地图更新时间
	/// </summary>
	public static int MapUpdate = 3;

	/// <summary>
	/// 登陆界面重试次数
	/// </summary>
	public static int RenetCount = 3;

	/// <summary>
	/// 登陆界面显示网络连接提示最小时间
	/// </summary>
	public static int RenetTips = 10;
	
	/// <summary>
	/// Defaults to true; toggled by other code.
	/// </summary>
	public static bool IsShowVip = true;
	
	//VIP等级
	public static int MaxLevel = 100;

	//断线
	public static bool IsDisconnect=false;

	/// <summary>
	/// 是否开启充值系统
	/// </summary>
	public static bool IsPay = true;
	
	//第一次进入服务器
	public  static bool IsFirstStart=true;

	/// <summary>
	/// 是否进入副本界面
	/// </summary>
	public static bool IsInModule = false;

	/// <summary>
	/// 是否检查过预先公告
	/// </summary>
	public static bool IsCheckPreNotice = false;

	/// <summary>
	/// 是否给玩家显示预先公告
	/// </summary>
	public static bool IsShowPreNotice = false;
}
