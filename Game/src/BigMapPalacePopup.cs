/*
 * Shows one big-map cell: its ground image and name, its coordinates, war or peace status with a
 * peace countdown, and the occupying family if there is one. CommitData fills everything from the
 * BigMapInfoListValue in Data. In peace it starts the per-second updates, and Update then calls
 * UpdateTime until the time left reaches 0. Enter, collect and chat open other windows with the
 * same data, and close hides this popup.
 */
using UnityEngine;

/// <summary>
/// 国王弹窗
/// </summary>
public class BigMapPalacePopup : UIScriptBehaviour
{
	private UISprite mSprite;
	private UILabel mName;
    private GameObject mMaster;
	private GameObject mMasterSprite;
	private GameObject mMasterLabel;
    private UIFamilyEM mMasterFamily;
    private GameObject mEmpty;
	private GameObject mWar;
	private GameObject mPeace;
	private UILabel mPeaceTime;
	private UILabel mPosition;
	/// <summary>
	/// Seconds accumulated since the last countdown refresh.
	/// </summary>
	private float mDeltaTime;

    /// <summary>
    /// 模块启动时调用
    /// </summary>
	override protected void Start()
	{
		mSprite = UnityHelper.GetSprite(transform, "Sprite");
		mName = UnityHelper.GetLabel(transform, "Title");
		mMaster = UnityHelper.GetObject(transform, "Master");
		mMasterSprite = UnityHelper.GetObject(mMaster, "Sprite");
		mMasterLabel = UnityHelper.GetObject(mMaster, "Label");
        mMasterFamily = UnityHelper.Get<UIFamilyEM>(mMaster, "FamilyEM");
        mEmpty = UnityHelper.GetObject(transform, "Empty");
		mWar = UnityHelper.GetObject(transform, "War");
		mPeace = UnityHelper.GetObject(transform, "Peace");
		mPeaceTime = UnityHelper.GetLabel(mPeace, "Time");
		mPosition = UnityHelper.GetLabel(transform, "Position");
		UnityHelper.SetLabelText(transform, "Master/Label", "bigmap_zanshizhanling");
		UnityHelper.SetLabelText(transform, "Empty/Label", "bigmap_wurenzhanling");
		UnityHelper.SetLabelText(transform, "War/Status", "bigmap_zhanzhengzhuangtai");
		UnityHelper.SetLabelText(transform, "Peace/Status", "bigmap_hepingzhuangtai");
		UnityHelper.SetLabelText(transform, "Enter/Label", "bigmap_jinru2");
		
		UIButton enter = UnityHelper.GetButton(transform, "Enter");
		UIButton collect = UnityHelper.GetButton(transform, "Collect");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		UIButton chat = UnityHelper.GetButton(mPosition, "Chat");

		EventDelegate.Add(enter.onClick, OnClickEnter);
		EventDelegate.Add(collect.onClick, OnClickCollect);
		EventDelegate.Add(chat.onClick, OnClickChat);
		EventDelegate.Add(close.onClick, OnClickClose);

		base.Start();
	}

    /// <summary>
    /// 赋值传入的参数，赋值完成后被调该方法
    /// 该方需要继承类实现
    /// </summary>
    override protected void CommitData()
    {
        BigMapInfoListValue val = mData as BigMapInfoListValue;
        if (val != null)
        {
            XmlGroundBuild ground = XmlModel.Get<XmlGroundBuild>(val.land_type);
            mSprite.spriteName = ground.land_photo;
            mSprite.MakePixelPerfect();
            // MakePixelPerfect restores the native size first; scaling both axes by 130 / width
            // then makes the shown width 130, so a 260-wide sprite gets scale 0.5.
            mSprite.transform.localScale = new Vector3(130f / mSprite.width, 130f / mSprite.width);
            mName.text = ground.name;
            mPosition.text = "X:" + val.x + " Y:" + val.y;
            // cityStatus 1 shows war and leaves the countdown off; any other value shows peace,
            // draws the time at once and enables Update.
            if (val.wangchengInfo.cityStatus == 1)//战争
            {
                mWar.SetActive(true);
                mPeace.SetActive(false);
            }
            else//和平
            {
                mWar.SetActive(false);
                mPeace.SetActive(true);
                UpdateTime();
                enabled = true;
            }
            // A non-zero familyId shows the occupier: its sprite outside war and its label during
            // war, with the name written as "[pname]familyName".
            if (val.wangchengInfo.familyId != 0)
            {
                mEmpty.SetActive(false);
                mMaster.SetActive(true);
                mMasterSprite.SetActive(val.wangchengInfo.cityStatus != 1);
                mMasterLabel.SetActive(val.wangchengInfo.cityStatus == 1);
                mMasterFamily.SetData(val.wangchengInfo.huid, "[" + val.wangchengInfo.pname + "]" + val.wangchengInfo.familyName);
            }
            else
            {
                mEmpty.SetActive(true);
                mMaster.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 每帧调用
    /// </summary>
	private void Update()
	{
		// Refreshes once per whole second and carries the remainder; for example, 1.3 seconds
		// leaves 0.3.
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= 1f)
		{
			mDeltaTime -= 1f;
			UpdateTime();
		}
	}

    /// <summary>
    /// 更新时间
    /// </summary>
	private void UpdateTime()
	{
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// Seconds left until timeEnd, clamped at 0. For example, timeEnd 5000 at time 4400 shows
		// 600 seconds; at 0 the label switches to fixed text and Update stops.
		int end = Mathf.Max(0, val.wangchengInfo.timeEnd - (int)TimeHelper.ticks);
		mPeaceTime.text = end > 0 ? TimeHelper.GetStringAllDay2(end) : XmlModel.GetLanguage("bigmap_baohuzhong");
		if (end == 0)
		{
			enabled = false;
		}
	}

    /// <summary>
    /// 点击进入
    /// </summary>
	private void OnClickEnter()
	{
		AudioManager.PlayButtonSound();
        // Entering needs a non-zero family_id; otherwise only an alert is shown.
        if (GlobalModel.GetUser().family_id == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_jiarulianmeng"));
            return;
        }
		BigMapInfoListValue val = mData as BigMapInfoListValue;
        // belong_type 5 opens the palace detail and every other value the wonder detail; both are
        // added under this popup's parent, so they stay visible after this popup hides.
        if (val.belong_type == 5)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceDetailPopup", "BigMap");
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
            BigMapPalaceDetailPopup win = go.GetComponent<BigMapPalaceDetailPopup>();
            win.Data = mData;
        }
        else
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapWonderDetailPopup", "BigMap");
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
            BigMapWonderDetailPopup win = go.GetComponent<BigMapWonderDetailPopup>();
            win.Data = mData;
        }
		OnClickClose();
	}

    /// <summary>
    /// 打开收藏界面
    /// </summary>
	private void OnClickCollect()
	{
		AudioManager.PlayButtonSound();
		GameObject prefab = AssetManager.LoadAtModule("BigMapMarkCreatePopup", "BigMap");
        // The mark popup is a child of this popup, so hiding this popup also hides it.
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        BigMapMarkCreatePopup win = go.GetComponent<BigMapMarkCreatePopup>();
        win.Data = mData;
	}

    /// <summary>
    /// 打开聊天界面
    /// </summary>
	private void OnClickChat()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// Opens chat with the shown name and the cell coordinates, then closes this popup.
		BigMapHelper.ShowChat(mName.text, val.x, val.y);
		OnClickClose();
	}

    /// <summary>
    /// 关闭窗口
    /// </summary>
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		// Hides the popup without destroying it, so later calls can show it again.
		gameObject.SetActive(false);
	}
}
