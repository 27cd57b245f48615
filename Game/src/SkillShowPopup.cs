/*
 * Shows an equipment entry's name, quality, career limit, hero-quality limit, description and
 * icon. The entry is either a CommonRewardValue or an AwardListObtainedValue, looked up by id in
 * the XmlEquip config. Show loads the prefab, adds it to PopupManager under the given parent,
 * stores Data and calls InvalidNow. Start caches the labels and closes the popup on any click on
 * its root object.
 */
using UnityEngine;

public class SkillShowPopup : Popup
{
	protected object mData;
	/// <summary>
	/// 技能名字
	/// </summary>
	private UILabel mLblName;
	/// <summary>
	/// 职业限制
	/// </summary>
	private UILabel mLblJobLimit;
    /// <summary>
    /// 品质限制
    /// </summary>
	private UILabel mLblQulityLimit;
    /// <summary>
    /// 技能描述
    /// </summary>
    private UILabel mLblSkillDesc;
    /// <summary>
    /// 技能品质
    /// </summary>
    private UILabel mLblQulity;
	private UILabel mLblSkil;
	private UIItemItemRenderer mItem;
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform, "name");
		mLblQulity = UnityHelper.GetLabel(transform, "quality");
		mLblJobLimit = UnityHelper.GetLabel(transform, "joblimit");
        mLblQulityLimit = UnityHelper.GetLabel(transform, "qualitylimit");
        mLblSkillDesc = UnityHelper.GetLabel(transform, "desc");
		mLblSkil = UnityHelper.GetLabel(transform, "jineng");
		// A fixed heading taken from the language table.
		mLblSkil.text = XmlModel.GetLanguage("generalsHeroPopu_skillDecsShow");
		mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "Item");
		UIEventListener.Get(gameObject).onClick = (GameObject go) =>
		{
			OnClose();
		};
		base.Start();
	}

	protected override void CommitData()
	{
		// Both branches fill the same fields. Only the first entry of careers is shown. Other data
		// types leave the labels unchanged.
		if (mData is CommonRewardValue)
		{
			CommonRewardValue value = mData as CommonRewardValue;
			XmlEquip equip = XmlModel.Get<XmlEquip>(value.id);
			mLblName.text = equip.item_name;
			mLblQulity.text = equip.quality;
			mLblJobLimit.text = XmlModel.GetLanguage("bag_zhiyexianzhi") + XmlHero.Arms(equip.careers[0]);
			// The hero-quality requirement is formatted into a language template.
			mLblQulityLimit.text = XmlModel.GetLanguage("bag_pinzhixianzhi") + string.Format(XmlModel.GetLanguage("bag_wujiangji"), equip.general_quality);
			mLblSkillDesc.text = equip.description;
			mItem.Data = value;
		}
		else if (mData is AwardListObtainedValue)
		{
			AwardListObtainedValue value = mData as AwardListObtainedValue;
			XmlEquip equip = XmlModel.Get<XmlEquip>(value.id);
			mLblName.text = equip.item_name;
			mLblQulity.text = equip.quality;
			mLblJobLimit.text = XmlModel.GetLanguage("bag_zhiyexianzhi") + XmlHero.Arms(equip.careers[0]);
			mLblQulityLimit.text = XmlModel.GetLanguage("bag_pinzhixianzhi") + string.Format(XmlModel.GetLanguage("bag_wujiangji"), equip.general_quality);
			mLblSkillDesc.text = equip.description;
			mItem.Data = value;
		}

        
	}

	public object Data
	{
		get
		{
			return mData;
		}
		set
		{
			// Only stores the value; the labels change when CommitData runs.
			mData = value;
		}
	}

    public static void Show(object data, Transform parent)
    {
        GameObject prefab = AssetManager.LoadAtControls("SkillShowPopup");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, false, parent);
        SkillShowPopup popup = go.GetComponent<SkillShowPopup>();
        popup.Data = data;
        popup.InvalidNow();
    }
}
