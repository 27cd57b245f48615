/*
 * Popup for a monster cell on the big map. CommitData fills the title, coordinates, sprite atlas
 * and reward list from the monster's XML record, shows the attempt counts the model already holds,
 * and asks the server for fresh ones. The GetMonsterTimesSucceed notification redraws the
 * counters. BuyMonsterTimesSucceed triggers another request, so a purchase reaches the labels only
 * through the server's reply. Several buttons open further popups that receive the same mData. The
 * observers added in Start are removed in OnDestroy.
 */
using UnityEngine;

public class BigMapMonsterPopup : UIScriptBehaviour
{
	private UILabel mTitle;
	private UILabel mPosition;
	private UILabel mTimes1;
	private UILabel mTimes2;
	private UIListLayoutHorizontal mLayout;
	private UISpriteAnimation mMonster;
	private BigMapMonsterDescriptionPopup mDescPopup;
	private UIButton mBuyTimes;
	private BigMapModel mModel;
	
	protected override void Start()
	{
		mTitle = UnityHelper.GetLabel(transform, "Title");
		mPosition = UnityHelper.GetLabel(transform, "Position");
		mMonster = UnityHelper.Get<UISpriteAnimation>(transform, "Monster");
		mTimes1 = UnityHelper.GetLabel(transform, "Times1");
		mTimes2 = UnityHelper.GetLabel(transform, "Times2");
		mBuyTimes = UnityHelper.GetButton(transform, "BuyTimes");
		
		mLayout = UnityHelper.Get<UIListLayoutHorizontal>(transform, "ScrollView/Layout");
		// Each reward string becomes one row built from this prefab, and a click on a row comes
		// back through OnClickReward.
		mLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapItemItemRender", "BigMap");
		mLayout.EventHandler = OnClickReward;
		
		UIButton attack = UnityHelper.GetButton(transform, "Attack");
		UIButton collect = UnityHelper.GetButton(transform, "Collect");
		UIButton detail = UnityHelper.GetButton(transform, "Detail");
		UIButton chat = UnityHelper.GetButton(transform, "Position/Chat");
		UIButton quest = UnityHelper.GetButton(transform, "Quest");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		
		EventDelegate.Add(attack.onClick, new EventDelegate.Callback(OnClickAttack));
		EventDelegate.Add(collect.onClick, new EventDelegate.Callback(OnClickCollect));
		EventDelegate.Add(detail.onClick, new EventDelegate.Callback(OnClickDetail));
		EventDelegate.Add(chat.onClick, new EventDelegate.Callback(OnClickChat));
		EventDelegate.Add(quest.onClick, new EventDelegate.Callback(OnClickQuest));
		EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClickClose));
		EventDelegate.Add(mBuyTimes.onClick, new EventDelegate.Callback(OnClickBuyTimes));
		
		UnityHelper.SetLabelText(transform, "Reward/Label", "bigmap_jiangli");
		UnityHelper.SetLabelText(transform, "Attack/Label", "bigmap_taofa");
		
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("GetMonsterTimesSucceed", OnGetTimesSucceed);
		mModel.AddObserver("BuyMonsterTimesSucceed", OnBuyTimesSucceed);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		XmlResourcesMonster resxml = XmlModel.Get<XmlResourcesMonster>(infoValue.monsterInfo.monsterId);
		
		string atlaspath = AssetURI.GetAnimationPath("BigMap", resxml.monster_photo);
		UIAtlas atlas = AssetManager.Load<UIAtlas>(atlaspath);
		mMonster.GetComponent<UISprite>().atlas = atlas;
		
		mTitle.text = resxml.enemy_name;
		string fmt = XmlModel.GetLanguage("bigmap_zuobiao");
		mPosition.text = string.Format(fmt, infoValue.x, infoValue.y);
		
		// reward_client holds '|'-separated entries whose fields are joined by '_'. Underscores
		// become commas so that OnClickReward can split on ','; for example "1_1001_5" becomes
		// "1,1001,5". Empty entries, such as the one left by a trailing '|', are skipped.
		string[] rewards = resxml.reword_client.Split('|');
		ListCollection rewardData = new ListCollection();
		for (int i = 0; i < rewards.Length; i++)
		{
			if (rewards[i] != string.Empty)
			{
				rewardData.Add(rewards[i].Replace("_", ","));
			}
		}
		
		mLayout.DataProvider = rewardData;
		
		// This draws the counts already cached in the model, so the labels are not left empty
		// while the request is pending. The reply redraws them through the observer.
		OnGetTimesSucceed(null);
		mModel.DoGetMonsterTimes();
	}
	
	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetMonsterTimesSucceed", OnGetTimesSucceed);
			mModel.RemoveObserver("BuyMonsterTimesSucceed", OnBuyTimesSucceed);
		}
	}
	
	private void OnGetTimesSucceed(object data)
	{
		BigMapAtlasMapsBattleMosterValue v = mModel.GetMonsterTimes();
		if (v != null)
		{
			// Remaining attacks are the maximum, minus those used, plus those bought. For example,
			// maxNum 5, curNum 5 and buyCurNum 1 give 1/5 in green; at 0 the text turns red and
			// the buy button appears.
			int left = v.maxNum - v.curNum + v.buyCurNum;
			string color = left > 0 ? "[00ff00]" : "[ff0000]";
			mTimes1.text = XmlModel.GetLanguage("bigmap_gongdacishu") + color + left + "/" + v.maxNum;
			mBuyTimes.gameObject.SetActive(left <= 0);
			
			// The second counter has no purchase term and no buy button.
			left = v.familyBoxMaxNum - v.familyBoxCurNum;
			color = left > 0 ? "[00ff00]" : "[ff0000]";
			mTimes2.text = XmlModel.GetLanguage("bigmap_gongxiancishu") + color + left + "/" + v.familyBoxMaxNum;
		}
	}
	
	private void OnBuyTimesSucceed(object data)
	{
		mModel.DoGetMonsterTimes();
	}

	#region UI Events
	
	private void OnClickReward(string type, object data)
	{
		AudioManager.PlayButtonSound();
		// data is the "bid,id,num" string built in CommitData; int.Parse throws if a field is
		// missing or not numeric.
		string[] items = data.ToString().Split(',');
		CommonRewardValue reward = new CommonRewardValue();
		reward.bid = int.Parse(items[0]);
		reward.id = int.Parse(items[1]);
		reward.num = int.Parse(items[2]);
		ItemDescPopup.Show(reward, null, 1);
	}
	
	private void OnClickAttack()
	{
		AudioManager.PlayButtonSound();
		GameObject prefab = AssetManager.LoadAtModule("BigMapExpedition", "BigMap");
		// The expedition popup is attached to the parent rather than to this popup. OnClickClose
		// then deactivates this popup, which would also hide its children.
		GameObject popup = NGUITools.AddChild(transform.parent.gameObject, prefab);
		UIBigMapExpedition expedition = popup.GetComponent<UIBigMapExpedition>();
		expedition.type = UIBigMapExpedition.Type.Monster;
		expedition.Data = mData;
		OnClickClose();
	}
	
	private void OnClickCollect()
	{
		AudioManager.PlayButtonSound();
		
		GameObject prefab = AssetManager.LoadAtModule("BigMapMarkCreatePopup", "BigMap");
		// The mark and detail popups are children of this popup, so they hide together with it.
		GameObject collect = NGUITools.AddChild(gameObject, prefab);
		BigMapMarkCreatePopup popup = collect.GetComponent<BigMapMarkCreatePopup>();
		popup.Data = mData;
	}
	
	private void OnClickDetail()
	{
		AudioManager.PlayButtonSound();
		
		GameObject prefab = AssetManager.LoadAtModule("BigMapNPCDetailPopup", "BigMap");
		GameObject collect = NGUITools.AddChild(gameObject, prefab);
		BigMapNPCDetailPopup popup = collect.GetComponent<BigMapNPCDetailPopup>();
		popup.Data = mData;
	}
	
	private void OnClickChat()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		BigMapHelper.ShowChat(mTitle.text, infoValue.x, infoValue.y);
		OnClickClose();
	}
	
	private void OnClickQuest()
	{
		// The description popup is created once and reused. RefreshTime restarts its countdown
		// every time it is shown.
		if (mDescPopup == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapMonsterDescriptionPopup", "BigMap");
			GameObject obj = NGUITools.AddChild(gameObject, prefab);
			mDescPopup = obj.GetComponent<BigMapMonsterDescriptionPopup>();
		}
		
		mDescPopup.gameObject.SetActive(true);
		mDescPopup.RefreshTime();
	}
	
	private void OnClickBuyTimes()
	{
		BigMapAtlasMapsBattleMosterValue v = mModel.GetMonsterTimes();
		if (v == null)
		{
			return;
		}
		
		// The language entry holds a base price and a cap, separated by a comma. The price grows
		// with each purchase: with a base of 10 and a cap of 50, buyCurNum 2 gives min(30, 50) =
		// 30.
		string[] param = XmlModel.GetLanguage("bigmap_goumaiguaicanshu").Split(',');
		int cost = int.Parse(param[0]) * (v.buyCurNum + 1);
		int maxCost = int.Parse(param[1]);
		int count = Mathf.Min(cost, maxCost);
		string str = string.Format(XmlModel.GetLanguage("bigmap_goumaiguaicishu"), count);
		// Only a callback value of 1 sends the request, and it buys one attempt.
		Alert.Show(str, XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail) {
			if (detail == 1)
			{
				mModel.DoBuyMonsterTimes(1);
			}
		});
	}
	
	private void OnClickClose()
	{
		// The popup is only deactivated, so its observers stay registered and it can be shown
		// again with new data.
		gameObject.SetActive(false);
	}
	
	#endregion
}
