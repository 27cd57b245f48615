/*
 * Renders one elite activity card. The title, icon and slider fill are chosen by the item's index,
 * the progress slider gets one marker per target step, and a countdown label ticks once a second.
 * CommitData reuses cached markers by step and creates missing ones, sets the worth and
 * next-target text from GetCurrentTargetIndex, then restarts the timer. CounterRefresh counts down
 * and, at zero, stops itself and raises Update. Clicking the card copies the remaining seconds
 * into the data and raises OpenExpertActivityView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UINormalAtyTabItemRender : UIItemRenderer
{
	private const string SpriteTitleName = "aty_normal_title";

	private const string SpriteName = "aty_normal_trea";

	[SerializeField]
	[Tooltip("活动标题标签")]
	private UILabel mLbTitle;

	[SerializeField]
	[Tooltip("活动标题标签背景")]
	private UISprite mSprTitleBg;

	[Tooltip("总价值标签"), SerializeField]
	private UILabel mLbWorth;

	[SerializeField, Tooltip("总价值提示语标签")]
	private UILabel mLbWorthTip;

	[Tooltip("活动图标精灵"), SerializeField]
	private UISprite mSprIcon;

	[SerializeField, Tooltip("下一阶段积分标签")]
	private UILabel mLbNext;

	[SerializeField]
	[Tooltip("积分进度条")]
	private UISlider mPointSlider;

	private GameObject mPreProcessItem;

	[Tooltip("积分进度条滑动块"), SerializeField]
	private GameObject mPointSliderThumb;

	[Tooltip("积分进度条填充槽"), SerializeField]
	private UISprite mSptSliderFore;

	[Tooltip("倒计时类型标签"), SerializeField]
	private UILabel mLbCountType;

	/// <summary>
	/// Marker transforms keyed by step index from 0. CreateProcessItemRender fills it, and later
	/// CommitData calls reuse the entries.
	/// </summary>
	private Dictionary<int, Transform> mDicPointCache;

	/// <summary>
	/// Indexed by EliteListValue.index, so only index 0 or 1 has a fill sprite; any other value
	/// throws IndexOutOfRangeException.
	/// </summary>
	private static string[] SpriteForeName = new string[]
	{
		"normal_process_fore",
		"special_process_fore"
	};

	[SerializeField, Tooltip("倒计时标签")]
	private UILabel mLbCount;

	private TimeValue mCountTime;

	protected override void Start()
	{
		this.mCountTime = new TimeValue();
		UIEventListener.Get(base.gameObject).onClick = delegate(GameObject go)
		{
			if (this.eventHandler != null)
			{
				(this.mData as EliteListValue).count_time = this.mCountTime.AllSecond;
				this.eventHandler("OpenExpertActivityView", this.mData);
			}
		};
		this.mLbWorthTip.text = XmlModel.GetLanguage("activity_normal_worth_tip");
		this.mPreProcessItem = AssetManager.LoadAtModule("item/ActivityNorProcessItemRenderer", "Activity");
		this.mDicPointCache = new Dictionary<int, Transform>();
		base.Start();
	}

	protected override void CommitData()
	{
		EliteListValue eliteListValue = this.mData as EliteListValue;
		// index is appended to the language key and the sprite names. For example, index 1 gives
		// aty_normal_title1 and aty_normal_trea1.
		this.mLbTitle.text = XmlModel.GetLanguage("activity_normal_title" + eliteListValue.index);
		this.mSprTitleBg.spriteName = "aty_normal_title" + eliteListValue.index;
		this.mSprIcon.spriteName = "aty_normal_trea" + eliteListValue.index;
		this.mSptSliderFore.spriteName = UINormalAtyTabItemRender.SpriteForeName[eliteListValue.index];
		if (eliteListValue.targets != null)
		{
			// Each marker is placed by moving the slider to step over total and reading the
			// thumb's x. For example, step 2 of 4 sets 0.5 and puts the marker there. The slider
			// value is overwritten again below.
			for (int i = 0; i < eliteListValue.GetStep; i++)
			{
				if (this.mDicPointCache.ContainsKey(i))
				{
					// isLast hides the connecting line on the marker for the final target.
					this.SetProcessItemRender(i + 1, eliteListValue.targets.Length, eliteListValue.targets[i].point, i == eliteListValue.targets.Length - 1);
				}
				else
				{
					this.CreateProcessItemRender(i + 1, eliteListValue.targets.Length, eliteListValue.targets[i].point, i == eliteListValue.targets.Length - 1);
				}
			}
			int currentTargetIndex = eliteListValue.GetCurrentTargetIndex();
			// An index equal to the target count means every target is reached, so the card shows
			// the last target's worth, the completed text and a full slider.
			if (currentTargetIndex == eliteListValue.targets.Length)
			{
				this.mLbWorth.text = eliteListValue.targets[eliteListValue.targets.Length - 1].value_worth.ToString();
				this.mLbNext.text = XmlModel.GetLanguage("activity_normal_has_completed");
				this.mPointSlider.value = 1f;
			}
			else
			{
				this.mLbWorth.text = eliteListValue.targets[currentTargetIndex].value_worth.ToString();
				// Shows the points still needed. For example, a target of 500 with 320 points
				// shows 180.
				this.mLbNext.text = string.Format(XmlModel.GetLanguage("activity_normal_next"), eliteListValue.targets[currentTargetIndex].point - eliteListValue.point);
				this.mPointSlider.value = eliteListValue.CalculatePercent();
			}
		}
		this.mLbWorthTip.gameObject.SetActive(true);
		this.mLbCountType.text = XmlModel.GetLanguage("activity_normal_count" + eliteListValue.status);
		// 3 seconds are added to the given count before the countdown starts.
		this.mCountTime.SetTime((long)(eliteListValue.count_time + 3));
		this.mLbCount.color = ((!eliteListValue.isActive) ? Color.red : Color.white);
		this.mLbCount.text = this.mCountTime.ToString();
		// Removing first keeps a single handler registered when CommitData runs again on a reused
		// row.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.CounterRefresh));
		// No timer is started when the time is already zero.
		if (!this.mCountTime.IsEqualZero())
		{
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.CounterRefresh), 1f, -1);
		}
	}

	private void CounterRefresh()
	{
		this.mCountTime--;
		this.mLbCount.text = this.mCountTime.ToString();
		if (this.mCountTime.IsEqualZero())
		{
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.CounterRefresh));
			// Update is raised only while the card is active in the hierarchy; the timer is
			// removed either way.
			if (this.eventHandler != null && base.gameObject.activeInHierarchy)
			{
				this.eventHandler("Update", null);
			}
		}
	}

	/// <summary>
	/// Instantiates a marker under the slider at the thumb's x for slider value part over sum and
	/// caches it under part - 1. part counts from 1.
	/// </summary>
	private void CreateProcessItemRender(int part, int sum, int point, bool isLast)
	{
		this.mPointSlider.value = (float)part / (float)sum;
		float x = this.mPointSliderThumb.transform.localPosition.x;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mPreProcessItem);
		gameObject.transform.parent = this.mPointSlider.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(x, 0f, 0f);
		this.mDicPointCache.Add(part - 1, gameObject.transform);
		this.SetSetProcessItemRenderNode(gameObject.transform, isLast);
	}

	/// <summary>
	/// Moves an existing marker; part - 1 must already be a key in the cache.
	/// </summary>
	private void SetProcessItemRender(int part, int sum, int point, bool isLast)
	{
		this.mPointSlider.value = (float)part / (float)sum;
		float x = this.mPointSliderThumb.transform.localPosition.x;
		this.mDicPointCache[part - 1].localPosition = new Vector3(x, 0f, 0f);
		this.SetSetProcessItemRenderNode(this.mDicPointCache[part - 1], isLast);
	}

	/// <summary>
	/// Arrow is hidden on every marker. Line is shown on all markers except the last and given a
	/// height of 29.
	/// </summary>
	private void SetSetProcessItemRenderNode(Transform trans, bool isLast)
	{
		GameObject @object = UnityHelper.GetObject(trans, "Arrow");
		@object.SetActive(false);
		GameObject object2 = UnityHelper.GetObject(trans, "Line");
		object2.SetActive(!isLast);
		object2.GetComponent<UISprite>().height = 29;
	}

	/// <summary>
	/// Removes the countdown handler so that it no longer ticks after the object is destroyed.
	/// </summary>
	protected void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.CounterRefresh));
	}
}
