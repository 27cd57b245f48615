/*
 * List row for one treasure map. CommitData sets the map sprite from the entry's key and, when an
 * XmlHoardReward exists for it, the border and background sprites by quality; quality 2 gives
 * "item_2" and "bg_2". Switching the toggle on raises a "Select" event carrying the entry's value.
 */
using UnityEngine;

public class UITreaMapItemRenderer : UIItemRenderer {

	private const string BORDER_NAME = "item_";
	
	private const string BACKGROUND_NAME = "bg_";
	
	private const int TOGGLE_GROUP = 1;
	
	private UISprite sprMap;
	
	private UISprite sprBorder;
	
	private UISprite sprBackground;
	
	private UIToggle mToggle;
	
	protected override void Start() {
		sprMap = UnityHelper.GetSprite(transform, "Map");
		sprBorder = UnityHelper.GetSprite(transform, "Border");
		sprBackground = GetComponent<UISprite>();
		mToggle = GetComponent<UIToggle>();
		
		EventDelegate.Add(mToggle.onChange, onChangeValue);
		
		base.Start();
	}
	
	protected override void CommitData ()
	{
		TreasureMapMapValue mapValue = mData as TreasureMapMapValue;
		XmlHoardReward xml = XmlModel.Get<XmlHoardReward>(mapValue.value.Key);
		if (null != xml) {
			sprBorder.spriteName = BORDER_NAME + xml.quality_id;
			sprBackground.spriteName = BACKGROUND_NAME + xml.quality_id;
		}
		sprMap.spriteName = mapValue.value.Key.ToString();
		if (mapValue.isSelect) {
			mToggle.value = true;
		} else {
			// The group is cleared while the value is set to false and then restored, so NGUI's
			// group rule cannot keep this toggle checked.
			mToggle.group = 0;
			mToggle.value = false;
			mToggle.group = TOGGLE_GROUP;
		}
	}
	
	private void onChangeValue() {
		AudioManager.PlayButtonSound();
		// Fires only when switched on, so a deselection raises nothing.
		if (null != eventHandler && mToggle.value) {
			eventHandler("Select", (mData as TreasureMapMapValue).value);
		}
	}
}
