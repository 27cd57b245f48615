/*
 * Popup for one march line on the big map, given a BigMapLineListValue as mData. While the
 * component is enabled, Update refreshes the arrival countdown once a second and stops when it
 * reaches zero. Recall spends item c_autoItemID. If the player has none, the popup buys one and
 * sends the recall once the bag model reports that purchase. Speed hands the timing over to
 * BigMapQueueSpeedPopup.
 */
using UnityEngine;

public class BigMapLinePopup : UIScriptBehaviour {

	private const int c_autoItemID = 12030287;

	private UILabel mDescription;

	private float mDeltaTime;

	private UIButton mRecall;
	
	private UIButton mSpeed;
	/// <summary>
	/// Set only after the player agrees to buy the recall item; OnBuyItemSucceed uses it to send
	/// the recall once the purchase arrives.
	/// </summary>
	private string eventid;
	
	private BigMapModel mModel;
	
	private BagModel mBagModel;

	public BigMapLinePopup() {
	}
	protected override void Start() {
		mDescription = UnityHelper.GetLabel(transform, "Description");
		mRecall = UnityHelper.GetButton(transform, "Recall");
		mSpeed = UnityHelper.GetButton(transform, "Speed");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		UnityHelper.SetLabelText(mRecall.transform, "Label", "bigmap_zhaohui");
		UnityHelper.SetLabelText(mSpeed.transform, "Label", "bigmap_jiasu");
		EventDelegate.Add(mRecall.onClick, OnClickRecall);
		EventDelegate.Add(mSpeed.onClick, OnClickSpeed);
		EventDelegate.Add(close.onClick, OnClickClose);
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("TurnaroundRouteSucceed", OnRecallSucceed);
		mBagModel = ModelManager.GetModel<BagModel>();
		mBagModel.AddObserver("BuyItem", OnBuyItemSucceed);
		base.Start();
	}
	
	protected override void CommitData() {
		UpdateTime();
		// Re-enables Update, which UpdateTime switches off at zero, so new data starts the
		// countdown again.
		enabled = true;
	}
	
	private void UpdateTime() {
		BigMapLineListValue data = mData as BigMapLineListValue;
		// Elapsed time plus the time removed by speed-ups. With stime 1000, etime 1600,
		// now 1200 and reduceTime 100, this is 300 of 600, leaving 300.
		int remainTime = (int)TimeHelper.ticks - data.stime + data.reduceTime;
		int totalTime = data.etime - data.stime;
		int time = Mathf.Max(0, totalTime - remainTime);
		// Recall and speed are shown only on the player's own march.
		bool me = data.userid == GlobalModel.GetUser().id;
		// move_type 2 marks a march already returning: recall is hidden and the speed button is
		// centred.
		if (data.move_type == 2) {
			string text = "[" + data.familyname + "]" + data.nickname + "\n";
			text += XmlModel.GetLanguage("bigmap_fanhuizhong") + "\n";
			text += XmlModel.GetLanguage("bigmap_daodashijian") + TimeHelper.GetString(time);
			mDescription.text = text;
			mRecall.gameObject.SetActive(false);
			mSpeed.gameObject.SetActive(me);
			mSpeed.transform.localPosition = new Vector3(0, -54);
			
		} else {
			string text = "[" + data.familyname + "]" +  data.nickname + "\n";
			text += XmlModel.GetLanguage("bigmap_mudidi") + "X:" + data.ex + " Y:" + data.ey + "\n";
			text += XmlModel.GetLanguage("bigmap_daodashijian") + TimeHelper.GetString(time);
			mDescription.text = text;
			mRecall.gameObject.SetActive(me);
			mSpeed.gameObject.SetActive(me);
			mSpeed.transform.localPosition = new Vector3(90, -54);
		}
		if (time == 0) {
			enabled = false;
		}
	}
	
	private void Update() {
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= 1) {
			// Subtracting 1 instead of resetting keeps the leftover fraction, so 1.02 leaves 0.02
			// and the one-second steps don't drift.
			mDeltaTime--;
			UpdateTime();
		}
	}
	
	private void OnBuyItemSucceed(object data) {
		ASObject asObj = data as ASObject;
		// The bag model reports every purchase; only the recall item counts, and only when this
		// popup started the buy.
		if ((int)asObj["item_id"] == c_autoItemID && !string.IsNullOrEmpty(eventid)) {
			mModel.DoTurnaroundRoute(eventid);
		}
	}
	
	private void OnRecallSucceed(object data) {
		OnClickClose();
	}
	
	private void OnClickRecall() {
		BigMapLineListValue value = mData as BigMapLineListValue;
		ItemValue item = GlobalModel.GetInstance().GetItemById(c_autoItemID);
		XmlEquip xml = XmlModel.Get<XmlEquip>(c_autoItemID);
		if (item != null && item.num > 0) {
			string content = string.Format(XmlModel.GetLanguage("bigmap_zhaohuiqueren"), xml.item_name, xml.item_name);
			// The owned count is appended to the prompt, and the recall is sent only when the
			// alert answers 1.
			Alert.Show(content + item.num, XmlModel.GetLanguage("com_tips"), 2, null, (int detail) => {
				if (detail == 1) {
					mModel.DoTurnaroundRoute(value.eventid);
				}
			}
			);
		} else {
			string content = string.Format(XmlModel.GetLanguage("bigmap_zhaohuibuzu"), xml.item_name, xml.item_name);
			Alert.Show(content, XmlModel.GetLanguage("com_tips"), 2, null, (int detail) => {
				if (detail == 1) {
					eventid = value.eventid;
					mBagModel.RequestBuyItem(c_autoItemID, 1, 1);
				}
			}
			);
		}
	}
	
	private void OnClickSpeed() {
		GameObject prefab = AssetManager.LoadAtModule("BigMapQueueSpeedPopup", "BigMap");
		// The speed popup is attached to this popup's parent, so it stays visible after
		// OnClickClose hides this one.
		GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
		BigMapQueueSpeedPopup popup = go.GetComponent<BigMapQueueSpeedPopup>();
		BigMapLineListValue data = mData as BigMapLineListValue;
		
		BigMapArmyQueueValue value = new BigMapArmyQueueValue();
		value.eventid = data.eventid;
		value.stime = data.stime;
		value.etime = data.etime;
		value.reduce_time = data.reduceTime ;
		popup.Data = value;
		OnClickClose();
	}

	private void OnClickClose() {
		// This hides rather than destroys, so the observers stay registered until OnDestroy.
		gameObject.SetActive(false);
	}
	
	private void OnDestroy() {
		if (mModel != null) {
			mModel.RemoveObserver("TurnaroundRouteSucceed", OnRecallSucceed);
			mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
		}
	}
}
