/*
 * Fills a reward panel for one XmlHoardReward entry: one star sprite per quality_id, the join and
 * enemy counts, the unlock level, and a list of reward items. The unlock level is shown in red
 * when the player is below it. SetData runs the one-time Init lazily, so callers only need
 * SetData, and a missing XML entry hides the panel. After each SetData, the public isLimitFight
 * and isStraDelete flags describe the loaded entry. Clicking a reward item opens ItemDescPopup.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreaMapRewardPanel : MonoBehaviour {
	
	private const int WIN_LIMIT = 3;
	private const int LOW_QUALITY = 3;
	
	private GameObject mStarPrefab;
	private List<GameObject> mArrayStar;
	private int STAR_WIDHT;
	private UILabel mLbLevel;
	
	private UILabel mLbNum;
	private UILabel mLbUnlockLv;
	private UILabel mLbUnlockLvTip;
	private string JOIN_FORE;
	private UILabel mLbEnermyNum;
	
	private UIListContent mRewardList;
	
	/// <summary>
	/// Set by SetData: true when battlenum exceeds WIN_LIMIT (3).
	/// </summary>
	public bool isLimitFight;
	public bool isStraDelete;
	/// <summary>
	/// Set at the end of Init; while it is true, Init returns immediately.
	/// </summary>
	public bool isStart;
	
	private int mUserLevel;
	
	private void Init() {
		if (isStart) {
			return;
		}
		mLbLevel = UnityHelper.GetLabel(transform, "lbLevel");
		mLbLevel.text = XmlModel.GetLanguage("treasuremap_level");
		mStarPrefab = AssetManager.LoadAtModule("TreaStar", "TreasureMap/Item");
		STAR_WIDHT = mStarPrefab.GetComponent<UISprite>().width;
		mArrayStar = new List<GameObject>();
		
		mLbNum = UnityHelper.GetLabel(transform, "lbJoin");
		UnityHelper.GetLabel(mLbNum, "Label").text = XmlModel.GetLanguage("treasuremap_join_num");
		JOIN_FORE = XmlModel.GetLanguage("treasuremap_join_num_fore");
		
		mLbEnermyNum = UnityHelper.GetLabel(transform, "lbEnermy");
		UnityHelper.GetLabel(mLbEnermyNum, "Label").text = XmlModel.GetLanguage("treasuremap_enermy");
		mLbUnlockLv = UnityHelper.GetLabel(transform, "lbUnlockLv");
		mLbUnlockLvTip = UnityHelper.GetLabel(mLbUnlockLv, "Label");
		mLbUnlockLvTip.text = XmlModel.GetLanguage("treasuremap_unlock_lv");
		
		UnityHelper.GetLabel(transform, "lbReward").text = XmlModel.GetLanguage("treasuremap_reward");
		mRewardList = UnityHelper.Get<UIListContent>(transform, "Reward/list");
		mRewardList.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
		mRewardList.DataProvider = new ListCollection();
		mRewardList.eventHandler = ShowItemDesc;
		
		// The user's level is captured only here, so later level-ups do not change the unlock
		// colour on this instance.
		mUserLevel = GlobalModel.GetInstance().User.level;
		// Init leaves the panel hidden; SetData shows it again once an XML entry is found.
		gameObject.SetActive(false);
		isStart = true;
	}
	
	public void SetData(int hoard_id = 0) {
		if (!isStart) {
			Init();
		}
		XmlHoardReward data = XmlModel.Get<XmlHoardReward>(hoard_id);
		if (null == data) {
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		int i = 0;
		// Stars are pooled. Existing ones are reactivated, and new ones are made only when
		// quality_id exceeds the pool size, placed STAR_WIDHT apart under the level label. For
		// example, quality_id 4 with a pool of 2 creates stars at x = 2*width and 3*width.
		for (; i < data.quality_id; ++i) {
			if (mArrayStar.Count <= i) {
				GameObject star = Instantiate(mStarPrefab) as GameObject;
				star.transform.parent = mLbLevel.transform;
				star.transform.localScale = Vector3.one;
				star.transform.localPosition = new Vector3(STAR_WIDHT * i, 0f);
				mArrayStar.Add(star);
			} else {
				mArrayStar[i].SetActive(true);
			}
		}
		int count = mArrayStar.Count;
		// Hides stars left over from an earlier entry with a higher quality; for example, a pool
		// of 5 with quality 3 hides indices 4 and 3.
		while (count > data.quality_id) {
			mArrayStar[--count].SetActive(false);
		}
		mLbNum.text = JOIN_FORE + data.hoardnum;
		mLbEnermyNum.text = data.battlenum.ToString();
		mLbUnlockLv.text = data.player_lv.ToString();
		// The level value and its tip label share the same colour: red when the user's level is
		// below player_lv, white otherwise.
		Color colorRed = mLbUnlockLv.color = mLbUnlockLvTip.color = mUserLevel < data.player_lv ? Color.red : Color.white;
		
		mRewardList.DataProvider.Clear();
		mRewardList.childrenCount = data.GetAllReward().Length;
		foreach (string reward in data.GetAllReward()) {
			mRewardList.DataProvider.Add(reward);
		}
		
		isLimitFight = data.battlenum > WIN_LIMIT;
		isStraDelete = data.quality_id <= LOW_QUALITY;
	}
	
	private void ShowItemDesc(string type, object data) {
		AudioManager.PlayButtonSound();
		// Each reward string is read as comma-separated bid, id and num, with the first field also
		// kept as ctype. Fewer than three fields, or non-numeric ones, make the indexing or
		// int.Parse throw.
		string[] fields = (data as string).Split(',');
		CommonRewardValue val = new CommonRewardValue();
		val.bid = int.Parse(fields[0]);
		val.id = int.Parse(fields[1]);
		val.ctype = fields[0];
		val.num = int.Parse(fields[2]);
		ItemDescPopup.Show(val, null, 1);
	}
}
