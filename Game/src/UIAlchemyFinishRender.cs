/*
 * Renders rows of the alchemy list from TalchemyInfoListValue data. UIAlchemyFinishRender only
 * shows the seed icon for the entry's Id, and UIAlchemyIdleRender only sets a fixed label.
 * UIAlchemyItemRenderer shows one of three child groups based on Id: a seed entry above 0 with
 * name, amount range and a timer; an empty entry at 0 that opens the build popup when clicked; and
 * an unlocking slot at -1 with a countdown. Its buttons and clicks report "fast", "get" or
 * "clear_time" through eventHandler, passing the row data.
 */
using UnityEngine;

public class UIAlchemyFinishRender : UIItemRenderer
{
	private UISprite mSprIcon;
	
	protected override void Start ()
	{
		mSprIcon = UnityHelper.GetSprite(transform,"Icon");
		
		base.Start ();
	}
	
	/// <summary>
	/// The icon name is the seed's icon value from XmlAlchemySeed, looked up by the entry's Id.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			TalchemyInfoListValue val = mData as TalchemyInfoListValue;
			
			XmlAlchemySeed xml = XmlModel.Get<XmlAlchemySeed>(val.Id);
			
			mSprIcon.spriteName = xml.icon + "";
 		}
	}
}

public class UIAlchemyIdleRender : UIItemRenderer
{
	protected override void Start ()
	{
		UILabel mLbl0 = UnityHelper.Get<UILabel>(transform,"Label");
		mLbl0.text = XmlModel.GetLanguage("alchemy_idle");
		
		base.Start ();
	}		
}

public class UIAlchemyItemRenderer : UIItemRenderer
{
	private GameObject goNormal;
	private GameObject goEmpty;
	private GameObject goAdd;
	private UISprite mSprBack;
	private UISprite mSprIcon;
	private UILabel mLblName;
	private UILabel mLblNumTitle;
	private UILabel mLblNum;
	private UILabel mLblStatus;
	private UILabel mLblTime;
	
	private UILabel mLblFast;
	private UILabel mLblGet;
	
	private UIButton mBtnFast;
	private UIButton mBtnGet;
	
	private UILabel mLblDesc;
	
	private UILabel mLblAdd1;
	private UILabel mLblAdd2;
	
	protected override void Start ()
	{				
		goNormal = UnityHelper.GetObject(transform,"Normal");
		goEmpty = UnityHelper.GetObject(transform,"Empty");
		goAdd = UnityHelper.GetObject(transform,"Add");
		
		mSprBack = UnityHelper.GetSprite(transform,"BackGround");
		mSprIcon = UnityHelper.GetSprite(transform,"Normal/icon");
		
		mLblName = UnityHelper.GetLabel(transform,"Normal/Name");
		mLblNumTitle = UnityHelper.GetLabel(transform,"Normal/NumTitle");
		mLblNum = UnityHelper.GetLabel(transform,"Normal/Num");
		
		mLblStatus = UnityHelper.GetLabel(transform,"Normal/Status");
		mLblTime = UnityHelper.GetLabel(transform,"Normal/Time");
		
		mLblFast = UnityHelper.GetLabel(transform,"Normal/Btn_fast/Label");
		mLblGet = UnityHelper.GetLabel(transform,"Normal/Btn_get/Label");
		
		mBtnFast = UnityHelper.GetButton(transform,"Normal/Btn_fast");
		mBtnGet = UnityHelper.GetButton(transform,"Normal/Btn_get");
		
		mLblDesc = UnityHelper.GetLabel(transform,"Empty/Desc");
		
		mLblAdd1 = UnityHelper.GetLabel(transform,"Add/Label");
		mLblAdd2 = UnityHelper.GetLabel(transform,"Add/Label2");
		
		mLblNumTitle.text = XmlModel.GetLanguage("alchemy_alchemyNum");
		
		mLblFast.text = XmlModel.GetLanguage("alchemy_alchemyFast");
		mLblGet.text = XmlModel.GetLanguage("alchemy_alchemyGet");		
		mLblDesc.text = XmlModel.GetLanguage("alchemy_alchemySelected"); 
		EventDelegate.Add(mBtnFast.onClick,OnClickFast);
		EventDelegate.Add(mBtnGet.onClick,OnClickGet);
		
		UIEventListener.Get(gameObject).onClick = OnClickItem;
		
		base.Start ();
	}
	
	private void OnClickFast()
	{
		AudioManager.PlayButtonSound();
		eventHandler("fast",mData);
	}
	
	private void OnClickGet()
	{
		AudioManager.PlayButtonSound();
		eventHandler("get",mData);
	}	
	
	private void OnClickItem(GameObject go)
	{
		TalchemyInfoListValue val = mData as TalchemyInfoListValue;
		AudioManager.PlayButtonSound();
		// Entries above 0 react only through their Fast and Get buttons, not a row click.
		if(val.Id == 0)
		{
			AlchemyViewPopup.Show(AlchemyViewPopup.CHECKTYPE.BUILD);
		}
		else if(val.Id == -1)
		{
			eventHandler("clear_time",mData);
		}
	}
	
	protected override void CommitData ()
	{
		if(mData != null)
		{
			// The earlier timer is removed first, so giving this row new data doesn't leave a
			// previous handler running alongside the new one.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateGetTimer);
			
			goNormal.SetActive(false);
			goEmpty.SetActive(false);
			goAdd.SetActive(false);
			
			TalchemyInfoListValue val = mData as TalchemyInfoListValue;
			
			// The background is reset to white on every commit and tinted only for the unlocking
			// slot.
			mSprBack.color = ColorConfig.White;
			
			if(val.Id > 0)
			{
				goNormal.SetActive(true);
				
				XmlAlchemySeed xml = XmlModel.Get<XmlAlchemySeed>(val.Id);
				
				mSprIcon.spriteName = xml.icon + "";
				
				mLblName.text = xml.name;
				// num holds two parts joined by '_'; "3_5" is shown as "3-5".
				mLblNum.text = xml.num.Split('_')[0] + "-" + xml.num.Split('_')[1];
				
				// Called once now so the row is correct before the handler added next starts
				// ticking.
				UpdateGetTimer();
				
				UpdateManager.GetInstance().AddTimerHandler(UpdateGetTimer,1,-1);
			}
			else if(val.Id == 0)
			{
				goEmpty.SetActive(true);
			}
			else if(val.Id == -1)
			{
				goAdd.SetActive(true);
				
				mSprBack.color = new Color(232/255f,238/255f,1);
				
				// Whole days are shown separately because GetTime wraps hours at 24.
				int days = val.slot.remainTime / 60 / 60/24;
				string time = GetTime(val.slot.remainTime);
				mLblAdd1.text = XmlModel.GetLanguage("alchemy_unlocking"); 
				mLblAdd2.text = string.Format(XmlModel.GetLanguage("alchemy_unlock_countdown"),days,time);
				
				
				UpdateManager.GetInstance().AddTimerHandler(UpdateGetTimer,1,-1);
			}
		}
	}
	
	private void UpdateGetTimer()
	{
		// Time and remainTime are read from the data on each tick; this method doesn't count them
		// down.
		TalchemyInfoListValue val = mData as TalchemyInfoListValue;
		
		if(val.Id > 0)
		{
			// Once Time reaches 0 the timer stops, the Get button replaces Fast, and the status
			// label moves to y 0.
			if(val.Time<=0)
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateGetTimer);
				
				mBtnFast.gameObject.SetActive(false);
				mBtnGet.gameObject.SetActive(true);
				
				mLblStatus.text = "[00ff00]" + XmlModel.GetLanguage("alchemy_alchemyMaked") + "[-]"; 
				mLblStatus.transform.localPosition = new Vector3(89,0);
				mLblTime.text = string.Empty;	
			}
			else
			{
				mBtnFast.gameObject.SetActive(true);
				mBtnGet.gameObject.SetActive(false);
				
				mLblStatus.text = string.Empty;
				mLblStatus.transform.localPosition = new Vector3(89,21);
				
				mLblTime.text = TimeHelper.GetString((mData as TalchemyInfoListValue).Time);
			}
		}
		else if(val.Id == -1 && val.slot.remainTime>=0)
		{
			int days = val.slot.remainTime / 60 / 60/24;
			string time = GetTime(val.slot.remainTime);
			mLblAdd1.text = XmlModel.GetLanguage("alchemy_unlocking"); 
			mLblAdd2.text = string.Format(XmlModel.GetLanguage("alchemy_unlock_countdown"),days,time);
		}
	}
	
	/// <summary>
	/// Formats hours modulo 24, minutes and seconds as two-digit fields; 93784 seconds gives "02 :
	/// 03 : 04", and callers show the 1 day separately.
	/// </summary>
	private string GetTime(int second)
	{
		return string.Format("{0:00}",(second / 3600 % 24)) + " : " + string.Format("{0:00}",(second % 3600 / 60)) + " : " + string.Format("{0:00}",(second % 3600 % 60));
	}
	
	/// <summary>
	/// Removes the timer so it stops calling into a destroyed row.
	/// </summary>
	protected void OnDestroy ()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateGetTimer);
	}
}
