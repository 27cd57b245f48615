using System.Text;
using UnityEngine;

/// <summary>
/// 战斗Buff列表项
/// </summary>
public class UIBuffItemRenderer : MonoBehaviour
{
	/// <summary>
	/// 事件
	/// </summary>
	public TypeEventHandler eventHandler;
	
	/// <summary>
	/// 时间
	/// </summary>
	private UILabel mLbTime;
	
	/// <summary>
	/// 图片
	/// </summary>
	private UISprite mIcon;
	
	/// <summary>
	/// 类型
	/// </summary>
	private BuffType mType;

	/// <summary>
	/// 类别
	/// </summary>
	public BuffType type { get { return mType; } }
	
	/// <summary>
	/// 数据
	/// </summary>
	private EquipBuffValue mData;
	
	/// <summary>
	/// 描述
	/// </summary>
	private string mDesc;

	/// <summary>
	/// 已初始化
	/// </summary>
	private bool mIsInitialize = false;
	
	/// <summary>
	/// 开始
	/// </summary>
	protected virtual void Start() {
		if (!mIsInitialize)
		    Initialize();
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	protected virtual void Initialize() {
		mLbTime = UnityHelper.GetLabel(transform, "lbTime");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		
		UIEventListener.Get(gameObject).onClick = OnClickIcon;
		
		mIsInitialize = true;
	}
	
	/// <summary>
	/// 点击图标
	/// </summary>
	/// <param name='go'>
	/// 点击对象
	/// </param>
	private void OnClickIcon(GameObject go) {
		BuffTipsPopup.Show(mDesc, 
			transform, 25, -25);
	}
	
	/// <summary>
	/// 刷新数据
	/// </summary>
	/// <param name='data'>
	/// 数据
	/// </param>
	public void SetData(EquipBuffValue data, BuffType type) {
		// SetData may arrive before Start, so initialise on demand.
		if (!mIsInitialize)
		    Initialize();
		
		mData = data;
		mType = type;
		// For an unknown type, or a config row that isn't found, the icon and the previous mDesc
		// are kept.
		switch (mType) {
		//战斗buf
		case BuffType.WAR:
			XmlWarBuff warBuff = XmlModel.Get<XmlWarBuff>(data.buff_id);
			if (warBuff != null) {
				mIcon.spriteName = warBuff.icon;
				mDesc = ColorConfig.FormatText(warBuff.buff_name, "[ff0000]")
				    + "\n[000000]" + warBuff.explain + "[-]"; 
			} 
			break;
		//领土buff
		case BuffType.CITY:
			XmlCityBuff cityBuff = XmlModel.Get<XmlCityBuff>(data.buff_id);
			if (cityBuff != null) {
				mIcon.spriteName = cityBuff.icon;
				mDesc = ColorConfig.FormatText(cityBuff.effect_name, "[ff0000]")
				    + "\n[000000]" + cityBuff.effect_explain + "[-]"; 
			}
			break;
		//装备buff
		case BuffType.EQUIP:
			XmlEquipBuff equipBuff = XmlModel.Get<XmlEquipBuff>(data.buff_id);
			if (equipBuff != null) {
				mIcon.spriteName = equipBuff.icon;
				mDesc = ColorConfig.FormatText(equipBuff.buff_name, "[ff0000]")
				    + "\n[000000]" + equipBuff.explain + "[-]"; 
			}
			break;
		}
		if (mData != null) {
			// The countdown only runs when data is present. ctime is counted down by one per tick.
			StartColdTime();
		}
	}
	
	/// <summary>
	/// 开启冷却计时器
	/// </summary>
	private void StartColdTime() {
		UpdateColdTimer();
		// Remove before add, so that repeated SetData calls never leave the handler registered
		// twice.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
		UpdateManager.GetInstance().AddTimerHandler(UpdateColdTimer, 1, -1);
	}
	
	/// <summary>
	/// 更新冷却计时器
	/// </summary>
	private void UpdateColdTimer() {
		// At zero the owner is asked to delete the buff, with a payload such as "WAR-12". This
		// repeats each tick until the handler is removed.
		if (mData.ctime <= 0) {
			if (eventHandler != null) {
				eventHandler("DeleteBuff", mType + "-" + mData.buff_id);
			}
			return;
		}
		mLbTime.text = TimeHelper.GetString(mData.ctime);
		mData.ctime--;
	}
	
	/// <summary>
	/// 删除
	/// </summary>
	protected void OnDestroy()
	{
		// Unregister so the timer stops calling into a destroyed object.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
	}
}
