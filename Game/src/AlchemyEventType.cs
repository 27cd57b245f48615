using UnityEngine;

/// <summary>
/// 药道界面消息
/// </summary>
public class AlchemyEventType {
	/// <summary>
	/// 打开药道 参数: null
	/// </summary>
	public const string OPEN_ALCHEMY = "open_Alchemy";
	/// <summary>
	/// 打开药池 参数: null
	/// </summary>
	public const string OPEN_MEDICINE = "open_Medicine";
	/// <summary>
	/// 统一界面成功之后刷新界面 参数：null
	/// </summary>
	public const string OPEN_ROB = "open_Rob";
	/// <summary>
	/// 打开药道弹出界面 参数：null
	/// </summary>
	public const string SHOW_ALCHEMY = "show_Alchemy";
	/// <summary>
	/// 选择界面弹出界面 参数：null
	/// </summary>
	public const string SHOW_MEDICINE_AWARD = "show_MedicineAward";
    /// <summary>
    /// 开始炼药
    /// </summary>
    public const string MAKE_ALCHEMY = "make_alchemy";
	
}
