/*
 * Runs the first-purchase reward panel. On start it localizes labels, wires the button and item
 * list, subscribes to the open and claim notifications, then asks the model to open the panel. The
 * open reply sets a state flag that drives both the button text and what a click does. The reward
 * list is built from a '|'-separated language string rather than from the reply. A claim reply
 * shows that same string as a reward popup and refreshes the crystal count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	class LActivityFirstView : LSharpBehaviour
	{
		protected ActivityModel mModel;
		private UILabel mLblTitle;
		private UILabel mLblSecondTitle1;
		private UILabel mLblSecondTitle2;
		private UILabel mLblSecondTitle3;
		private UILabel mLblBtn;
		private UIButton mBtn;
		private UIListContent mList;
		/// <summary>
		/// State from the open reply: 0 sends a click to the Pay module, 1 makes a click claim the
		/// reward, and 2 disables the button.
		/// </summary>
		private int flag;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			base.Start();
			mModel = ModelManager.GetModel<ActivityModel>();
			mModel.AddObserver("OpenFirst", new NotificationObserver(SetData));
			mModel.AddObserver("GetFirst", new NotificationObserver(ShowAward));

			mLblTitle = UnityHelper.GetLabel(transform, "BackGround/Title");
			mLblSecondTitle1 = UnityHelper.GetLabel(transform, "BackGround/SecondTitle1");
			mLblSecondTitle2 = UnityHelper.GetLabel(transform, "BackGround/SecondTitle2");
			mLblSecondTitle3 = UnityHelper.GetLabel(transform, "BackGround/SecondTitle3");
			mLblBtn = UnityHelper.GetLabel(transform, "Btn/Label");

			mLblTitle.text = XmlModel.GetLanguage("activity_first_title");
			mLblSecondTitle1.text = XmlModel.GetLanguage("activity_first_secondtitle1");
			mLblSecondTitle2.text = XmlModel.GetLanguage("activity_first_secondtitle2");
			mLblSecondTitle3.text = XmlModel.GetLanguage("activity_first_secondtitle3");

			mBtn = UnityHelper.GetButton(transform, "Btn");
			EventDelegate.Add(mBtn.onClick, OnClickBtn);
			mList = UnityHelper.Get<UIListContent>(transform, "ListItem/List");
			mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
			mList.DataProvider = new ListCollection();
			mList.eventHandler = OnClickItem;

			mModel.OpenGameFirst();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (mModel != null)
			{
				// A new delegate for the same method and instance compares equal to the one added
				// in Start, so these calls match the earlier registrations.
				mModel.RemoveObserver("OpenFirst", new NotificationObserver(SetData));
				mModel.RemoveObserver("GetFirst", new NotificationObserver(ShowAward));
			}
		}

		private void SetData(object data)
		{
			ResultGameFirstPayValue value = data as ResultGameFirstPayValue;
			CreateAward();
			flag = value.flag;
			// The label key is built from the flag, so flag 1 reads the "activity_first_flag1"
			// text.
			mLblBtn.text = XmlModel.GetLanguage("activity_first_flag" + flag);
			if (flag == 2)
			{
				mBtn.isEnabled = false;
			}
			else
			{
				mBtn.isEnabled = true;
			}
		}

		private void ShowAward(object data)
		{
			string[] award = XmlModel.GetLanguage("activity_first_award").Split('|');
			RewardPopup.Show(award, "", true, null);
			TavernHolyWaterController.UpdataCrystalNum(XmlModel.GetLanguage("activity_first_award"));
		}

		private void CreateAward()
		{
			// The list is cleared first so that repeated open replies do not duplicate the reward
			// entries.
			mList.DataProvider.Clear();
			string[] award = XmlModel.GetLanguage("activity_first_award").Split('|');
			for (int i = 0; i < award.Length; i++)
			{
				mList.DataProvider.Add(award[i]);
			}
			// Renderers are fetched only after the data provider is filled, and each one is then
			// flagged to play its item animation.
			List<UIItemItemRenderer> list = mList.GetItemRenderer<UIItemItemRenderer>();
			foreach (UIItemItemRenderer item in list)
			{
				item.isPlayAnimation = true;
			}
		}

		private void OnClickBtn()
		{
			AudioManager.PlayButtonSound();
			if (flag == 0)
			{
				ModuleManager.Show("Pay", false);
			}
			else if (flag == 1)
			{
				mModel.GetGameFirstAward();
			}
		}

		private void OnClickItem(string type, object data)
		{
			AudioManager.PlayButtonSound();
			// Each reward row holds a comma-separated string, and its second field is parsed as
			// the id passed to the description popup.
			string d = data.ToString();
			string[] parts = d.Split(',');
			ItemDescPopup.Show(int.Parse(parts[1]), null, 1);
		}

		private void OnClickHero(GameObject go)
		{
			object data = go.GetComponent<UIHeroItemRenderer>().Data;
			HeroValue hero = data as HeroValue;
			XmlHero heroXml = XmlModel.Get<XmlHero>(hero.hero_id);
			// Builds a fresh level-1 preview from the hero's template quality and star, instead of
			// showing the clicked hero's own level.
			HeroValue heroValue = new HeroValue();
			heroValue.hero_id = hero.hero_id;
			heroValue.level = 1;
			heroValue.quality_id = heroXml.quality_id;
			heroValue.star = heroXml.star;
			GeneralsItemValue itemValue = new GeneralsItemValue();
			itemValue.hero = heroValue;
			GeneralsHeroPopup.Show(new List<ItemValue>(), itemValue, null, true, null);
		}
	}
}
