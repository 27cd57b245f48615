/*
 * Shows the gold-related entries of XmlSetConfig as toggle rows under a master toggle bound to
 * SettingConfig.isOpenGold. The list is built only from the toggle's onChange handler, so it
 * appears once that handler first fires.
 */
using UnityEngine;
using System.Collections;

public class GoldViewController : Controller {

	private UIListLayoutTiled mGoldList;

	private bool mIsFirst = true;
	private const int GOLD = 2;
	protected override void Start() {

		mGoldList = UnityHelper.Get<UIListLayoutTiled>(transform, "ToggleView/listContent");
		mGoldList.ItemRenderer = AssetManager.LoadAtModule ("SetToggleItemRender","Setting/Item");

		UILabel lbAllGold = UnityHelper.Get<UILabel>(transform, "lbAllGold");
		lbAllGold.text = XmlModel.GetLanguage ("set_goldconfirm");

		UIToggle toggle = UnityHelper.Get<UIToggle>(transform, "lbAllGold/Toggle");
		toggle.value = SettingConfig.isOpenGold;
		EventDelegate.Add(toggle.onChange, delegate() {
			// The first onChange call only builds the list, skipping the sound and the write back.
			// Later calls store the toggle value before rebuilding.
			if (!mIsFirst) {
				AudioManager.PlaySound("other");
				SettingConfig.isOpenGold = toggle.value;				
			} else {
				mIsFirst = false;
			}
			SetGoldView();
		});

		base.Start();
	}

	private void SetGoldView() {
		ListCollection mCollection = new ListCollection();
		ArrayList alShopItemTable = XmlModel.GetAll("XmlSetConfig");
		int i = 0;
		foreach (XmlSetConfig setConfig in alShopItemTable) {
			if (setConfig.type == GOLD) {
				SetToggleValue toggleValue = new SetToggleValue(setConfig, i++);
				mCollection.Add(toggleValue);
			}

			mGoldList.DataProvider = mCollection; 
		}
	}
}
