/*
 * Shows received rewards in a grid with a title, then optionally launches RewardAnimationPopup so
 * icons fly from the grid cells to the HUD. In auto mode the popup slides in, stays about a
 * second, slides out and closes itself. Otherwise it waits for the confirm button. Show loads and
 * registers the prefab, stores the data with SetData, and then calls InvalidNow and PlayAnimation.
 * PlayAnimation runs Start first if needed so the UI references exist. CommitData fills the grid
 * and sizes the background from the grid's bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Called by CloseCallback, and by OnConfirm only in non-auto mode.
	/// </summary>
	public VoidEventHandler onClose;
	protected UIGrid mGrid;
	protected UILabel mLbTitle;
	protected UISprite mBackground;
	protected BoxCollider mBoxCollider;
	protected UIButton mBtnConfirm;
	protected GameObject mItemPrefab;
	protected GameObject mHeroPrefab;
    protected string mTitle;
    protected bool mIsAuto;
    protected bool mIsModal;
    protected object mData;
    protected UILabel mLbTips;

    protected bool isShowAnim;
	protected override void Start()
	{
		// PlayAnimation may call Start before Unity does; the second call returns here.
		if (mIsStart) return;
        AudioManager.PlaySound("get_award");
		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		mLbTitle = UnityHelper.GetLabel(transform, "Background/Label");
        mBackground = UnityHelper.GetSprite(transform, "Background");
		mBoxCollider = UnityHelper.Get<BoxCollider>(transform, "Sprite");
		mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
		UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
		mItemPrefab = AssetManager.LoadAtControls("ItemNameRender");
		mHeroPrefab = AssetManager.LoadAtControls("HeroItemRender");
		mLbTips = UnityHelper.GetLabel(transform, "lbTips");
		mLbTips.text = XmlModel.GetLanguage("com_noreward_tip");

		// In auto mode a click anywhere closes the popup; otherwise only the confirm button closes
		// it.
		if (mIsAuto)
		{
			UIEventListener.Get(gameObject).onClick = CloseCallback;
		}

        if (!mIsAuto)
        {
            EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);
        }
		
		base.Start();
	}

    /// <summary>
    /// 设置数据
    /// </summary>
	protected override void CommitData()
	{
		// Accepts the same formats as RewardAnimationPopup. Other data types add no items and end
		// up showing the no-reward tip.
		if (mData is CommonRewardValue[])
		{
			CommonRewardValue[] list = mData as CommonRewardValue[];
			foreach (var item in list)
			{
				AddItem(item);
			}
		}
        else if (mData is List<CommonRewardValue>)
        {
            List<CommonRewardValue> list = mData as List<CommonRewardValue>;
            foreach (var item in list)
            {
                AddItem(item);
            }
        }
		else if (mData is CommonRewardValue)
		{
			AddItem(mData);
		}
		else if (mData is string)
		{
			AddItem(mData);
		}
		else if (mData is string[])
		{
			string[] list = mData as string[];
			foreach (var item in list)
			{
				AddItem(item);
			}
		}
		else if (mData is int)
		{
			int id = (int)mData;
			XmlMission mission = XmlModel.Get<XmlMission>(id);
			string[] list = mission.drop_1.Split('|');
			for (int i = 0; i < list.Length; i++)
			{
				AddItem(list[i]);
			}
		}

		// The grid is laid out before measuring, so the bounds reflect the positioned children.
		mGrid.enabled = true;
		mGrid.Reposition();

		mLbTitle.text = mTitle;
		int height = (int)NGUIMath.CalculateRelativeWidgetBounds(mGrid.transform).size.y;
		// A height of zero means no items, so a minimum height of 70 is used and the tip is shown.
		if (height == 0)
		{
			height = 70;
			mLbTips.gameObject.SetActive(true);
		}

        mBtnConfirm.gameObject.SetActive(!mIsAuto);
        // Example: a grid 100 high without auto mode gives a background 310 high.
        mBackground.height = height + (mIsAuto ? 120 : 210);
        if (!mIsAuto)
        {
            mGrid.transform.localPosition = new Vector3(0, mBackground.transform.localPosition.y + 15, 0);
			// With height 310 and the background at y 0, the button sits at -155 + 65 = -90, which
			// is 65 above the bottom edge.
			mBtnConfirm.transform.localPosition = new Vector3(0, -(mBackground.height / 2) + mBackground.transform.localPosition.y + 65, 0);
        }
	}


    public void OnConfirm()
    {
        PopupManager.RemovePopup(gameObject, true);
        if (!mIsAuto)
        {
            if (onClose != null) onClose();
        }
    }

	protected void AddItem(object data)
	{
		// Hero rewards use the hero prefab and are dropped if the hero config is missing.
		// Everything else uses the item prefab with a click handler.
		if (data is CommonRewardValue && (data as CommonRewardValue).bid == (int)EResourceType.HERO)
		{
			XmlHero hero = XmlModel.Get<XmlHero>((data as CommonRewardValue).id);
			if (hero != null)
			{
				GameObject item = GameObject.Instantiate(mHeroPrefab) as GameObject;
				item.transform.parent = mGrid.transform;
				item.transform.localScale = Vector3.one;
				item.GetComponent<UIHeroItemRenderer>().Data = hero;
			}
		}
		else
		{

			GameObject item = GameObject.Instantiate(mItemPrefab) as GameObject;
			item.transform.parent = mGrid.transform;
			item.transform.localScale = Vector3.one;
			item.GetComponent<UIItemNameRenderer>().Data = data;
			item.GetComponent<UIItemNameRenderer>().eventHandler = ShowItemDesc;

		}

	}

	private void ShowItemDesc(string type, object data)
	{
		AudioManager.PlayButtonSound();
		// Only CommonRewardValue entries open a description; string entries just play the sound.
		if (data is CommonRewardValue)
		{
			CommonRewardValue mData = data as CommonRewardValue;
			ItemDescPopup.Show(mData, null, 1);
		}
	}

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="title"></param>
    /// <param name="isAuto"></param>
    public void SetData(object data, string title, bool isAuto)
    {
        // Only stores the values; nothing is rebuilt until CommitData runs.
        mData = data;
        mTitle = title;
        mIsAuto = isAuto;
    }

    /// <summary>
    /// 动画
    /// </summary>
    public void PlayAnimation()
    {
        if (!mIsStart)
        {
            Start();
        }
        // Timeline: rise from y -100 and fade in over 0.2 s, hold for 1 s, then rise to y 100 and
        // fade out over 0.3 s before closing. The fly-in icons start one second after the rise
        // ends.
        if (mIsAuto)
        {
			TweenPosition tween = TweenPosition.Begin(gameObject, 0.2f, Vector3.zero);
			tween.method = UITweener.Method.EaseOut;
			tween.from = new Vector3(0, -100);
			TweenAlpha.Begin(gameObject, 0.2f, 1).from = 0;

			EventDelegate.Add(tween.onFinished, () => {
				gameObject.GetComponent<UIPanel>().alpha = 1;
				tween = TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, 100));
				tween.delay = 1;
				tween.method = UITweener.Method.EaseIn;
				TweenAlpha.Begin(gameObject, 0.3f, 0).delay = 1;
				if (isShowAnim)
                {
					StartCoroutine(DelayShowRewardAnimationPopup());
				}

				// The true flag makes these callbacks fire once.
				EventDelegate.Add(tween.onFinished, () => {
					CloseCallback();
				}, true);


			}, true);

        }
		else if (isShowAnim)
		{
			ShowRewardAnimationPopup();
		}

    }

	private IEnumerator DelayShowRewardAnimationPopup()
	{
		yield return new WaitForSeconds(1);
		ShowRewardAnimationPopup();
	}

	/// <summary>
	/// Grid children's world positions become the start positions that RewardAnimationPopup
	/// consumes in order.
	/// </summary>
	private void ShowRewardAnimationPopup()
	{
		List<Vector3> list = new List<Vector3>();
		foreach (var child in mGrid.GetChildList())
		{
			list.Add(child.position);
		}

		RewardAnimationPopup.Show(mData, list);
	}

    /// <summary>
    /// The optional GameObject parameter lets this serve directly as a click handler.
    /// </summary>
    private void CloseCallback(GameObject go = null)
    {
		PopupManager.RemovePopup(gameObject, true);
        if (onClose != null) onClose();
    }

	/// <summary>
	/// 奖励
	/// </summary>
	/// <param name="data"></param>
	/// <param name="title"></param>
	/// <param name="isAuto"></param>
	/// <param name="onClose"></param>
	/// <param name="isModal"></param>
	public static void Show(object data, string title = "", bool isAuto = true, VoidEventHandler onClose = null, bool isModal = false,bool isShowAnim = true)
	{
		GameObject prefab = AssetManager.LoadAtControls("RewardPopup");
		GameObject go = GameObject.Instantiate(prefab) as GameObject;

		PopupManager.AddPopup(go, true, false, null);
		RewardPopup popup = go.GetComponent<RewardPopup>();
		popup.SetData(data, title, isAuto);
		popup.onClose = onClose;
		popup.isShowAnim = isShowAnim;
		popup.InvalidNow();
		popup.PlayAnimation();
	}
}
