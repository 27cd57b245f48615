/*
 * Runs a popup where the player builds a family badge from three parts: top (1–36), middle (1–12)
 * and bottom (1–22). The current badge arrives from the owning FamilyChangeIconPopup as a
 * comma-separated index string such as "3,7,10". CommitData parses that string, fills the three
 * scrolling lists and the preview sprites, and records the selected item of each part.
 * OnChangeIcon moves the selection as list items are clicked. OnClickSave rebuilds the same string
 * format and sends it through FamilyModel only when it differs from the current badge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SLGLibrary
{
	internal class LFamilyChangeIconPopup : LSharpBehaviour
	{
		private FamilyChangeIconPopup mMain;
		
		private UIListContent listTop;
		
		private UIListContent listMiddle;
		
		private UIListContent listBottom;
		
		private UISprite SprTop;
		
		private UISprite SprMiddle;
		
		private UISprite SprBottom;
		
		private FamilyIconData iconTop;
		
		private FamilyIconData iconMiddle;
		
		private FamilyIconData iconBottom;
		
		private UIButton mBtnSave;
		
		private UIButton mBtnClose;
		
		private UILabel mLblSave;
		
		private UILabel mLblTitle;
		
		private UILabel mLblIconTitle1;
		
		private UILabel mLblIconTitle2;
		
		private UILabel mLblIconTitle3;
		
		private UILabel mLblIconNum1;
		
		private UILabel mLblIconNum2;
		
		private UILabel mLblIconNum3;
		
		/// <summary>
		/// Minimum family level for each bottom icon, indexed by icon number (1–22); entry 0 is
		/// never read by the list-building loops. Example: icon 2 needs level 5, icon 22 needs
		/// level 80.
		/// </summary>
		public readonly int[] arrLevel = new int[]
		{
			0,
			0,
			5,
			5,
			5,
			15,
			15,
			15,
			25,
			25,
			25,
			35,
			35,
			35,
			40,
			45,
			50,
			55,
			60,
			65,
			70,
			75,
			80
		};
		
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			// mMain is the owning component; iconNum and FamilyLevel are read from it throughout.
			mMain = mScript as FamilyChangeIconPopup;
		}

		protected override void Start()
		{
			// All three lists get a fresh ListCollection here, so CommitData can add to
			// DataProvider without a null check. They also share one renderer and one click
			// handler, which tells the parts apart by FamilyIconData.pos.
			this.listTop = UnityHelper.GetObject(transform, "Left/Top/ListIcon/List").GetComponent<UIListContent>();
			this.listTop.DataProvider = new ListCollection();
			this.listTop.ItemRenderer = AssetManager.LoadAtModule("FamilyIconPartItemRenderer", "Family");
			this.listTop.eventHandler = new TypeEventHandler(this.OnChangeIcon);
			this.listMiddle = UnityHelper.GetObject(transform, "Left/Middle/ListIcon/List").GetComponent<UIListContent>();
			this.listMiddle.DataProvider = new ListCollection();
			this.listMiddle.ItemRenderer = AssetManager.LoadAtModule("FamilyIconPartItemRenderer", "Family");
			this.listMiddle.eventHandler = new TypeEventHandler(this.OnChangeIcon);
			this.listBottom = UnityHelper.GetObject(transform, "Left/Bottom/ListIcon/List").GetComponent<UIListContent>();
			this.listBottom.DataProvider = new ListCollection();
			this.listBottom.ItemRenderer = AssetManager.LoadAtModule("FamilyIconPartItemRenderer", "Family");
			this.listBottom.eventHandler = new TypeEventHandler(this.OnChangeIcon);
			this.SprTop = UnityHelper.GetSprite(this.transform, "Right/Icon/Icon1");
			this.SprMiddle = UnityHelper.GetSprite(this.transform, "Right/Icon/Icon2");
			this.SprBottom = UnityHelper.GetSprite(this.transform, "Right/Icon/Icon3");
			this.mBtnSave = UnityHelper.GetButton(transform, "Right/Btn_save");
			this.mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
			this.mLblSave = UnityHelper.GetLabel(transform, "Right/Btn_save/Label");
			this.mLblTitle = UnityHelper.GetLabel(transform, "Title");
			this.mLblIconTitle1 = UnityHelper.GetLabel(transform, "Left/Top/Label");
			this.mLblIconTitle2 = UnityHelper.GetLabel(transform, "Left/Middle/Label");
			this.mLblIconTitle3 = UnityHelper.GetLabel(transform, "Left/Bottom/Label");
			this.mLblIconNum1 = UnityHelper.GetLabel(transform, "Left/Top/Num");
			this.mLblIconNum2 = UnityHelper.GetLabel(transform, "Left/Middle/Num");
			this.mLblIconNum3 = UnityHelper.GetLabel(transform, "Left/Bottom/Num");
			this.mLblSave.text = XmlModel.GetLanguage("family_save");
			this.mLblTitle.text = XmlModel.GetLanguage("family_changeIcon");
			this.mLblIconTitle1.text = XmlModel.GetLanguage("family_changeIconTitle1");
			this.mLblIconTitle2.text = XmlModel.GetLanguage("family_changeIconTitle2");
			this.mLblIconTitle3.text = XmlModel.GetLanguage("family_changeIconTitle3");
			EventDelegate.Add(this.mBtnSave.onClick, new EventDelegate.Callback(this.OnClickSave));
			EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));
			// base.Start runs only after every widget has been looked up and wired.
			base.Start();
		}
		
		/// <summary>
		/// Needs iconTop, iconMiddle and iconBottom to be set, which CommitData does only when
		/// iconNum is non-empty.
		/// </summary>
		private void OnClickSave()
		{
			AudioManager.PlayButtonSound();
			// Example: indices 3, 7 and 10 become "3,7,10", the same format CommitData parses, so
			// an unchanged choice compares equal to iconNum.
			string changeIcon = this.iconTop.index.ToString() + "," + this.iconMiddle.index.ToString();
			changeIcon = changeIcon + "," + this.iconBottom.index.ToString();
			// Nothing has changed, so the popup closes without sending a request.
			if (changeIcon == this.mMain.iconNum)
			{
				this.Close();
				return;
			}
			( ModelManager.GetModel<FamilyModel>() ).RequestFamilyBadge(changeIcon);
		}
		
		private void OnClickClose()
		{
			AudioManager.PlayCloseSound();
			this.Close();
		}
		
		/// <summary>
		/// Parses iconNum as "top,middle,bottom" with 1-based indices; nothing is built when it is
		/// empty. For each part, a first loop adds only the selected index, and a second loop adds
		/// the rest in ascending order. The current choice therefore always heads its list: for
		/// "3,7,10" the top list runs 3, 1, 2, 4, …, 36.
		/// </summary>
		protected void CommitData()
		{
			if (this.mMain.iconNum != "")
			{
				string[] iconNumArr = this.mMain.iconNum.Split(new char[]
				{
					','
				});
				this.SprTop.spriteName = "1_" + iconNumArr[0];
				this.SprMiddle.spriteName = "2_" + iconNumArr[1];
				this.SprBottom.spriteName = "3_" + iconNumArr[2];
				// Each counter shows the chosen index over the part's total, which matches that
				// part's loop bound (37 → 36, 13 → 12, 23 → 22).
				this.mLblIconNum1.text = iconNumArr[0] + "/36";
				this.mLblIconNum2.text = iconNumArr[1] + "/12";
				this.mLblIconNum3.text = iconNumArr[2] + "/22";
				for (int i = 1; i < 37; i++)
				{
					if (i == int.Parse(iconNumArr[0]))
					{
						FamilyIconData iconData = new FamilyIconData();
						iconData.pos = 1;
						iconData.index = int.Parse(iconNumArr[0]);
						iconData.isSelected = true;
						this.iconTop = iconData;
						this.listTop.DataProvider.Add(iconData);
					}
				}
				for (int i = 1; i < 37; i++)
				{
					if (i != int.Parse(iconNumArr[0]))
					{
						FamilyIconData iconData = new FamilyIconData();
						iconData.pos = 1;
						iconData.index = i;
						this.listTop.DataProvider.Add(iconData);
					}
				}
				for (int i = 1; i < 13; i++)
				{
					if (i == int.Parse(iconNumArr[1]))
					{
						FamilyIconData iconData = new FamilyIconData();
						iconData.pos = 2;
						iconData.index = int.Parse(iconNumArr[1]);
						iconData.isSelected = true;
						this.iconMiddle = iconData;
						this.listMiddle.DataProvider.Add(iconData);
					}
				}
				for (int i = 1; i < 13; i++)
				{
					if (i != int.Parse(iconNumArr[1]))
					{
						FamilyIconData iconData = new FamilyIconData();
						iconData.pos = 2;
						iconData.index = i;
						this.listMiddle.DataProvider.Add(iconData);
					}
				}
				for (int i = 1; i < 23; i++)
				{
					if (i == int.Parse(iconNumArr[2]))
					{
						FamilyIconData iconData = new FamilyIconData();
						iconData.pos = 3;
						iconData.index = int.Parse(iconNumArr[2]);
						iconData.isSelected = true;
						this.iconBottom = iconData;
						// Bottom icons carry a level gate from arrLevel. Example: with FamilyLevel
						// 20, icon 10 needs 25, so isAccord is true and lvOpen is 25; at level 25
						// or more, isAccord is false.
						if (this.mMain.FamilyLevel >= this.arrLevel[i])
						{
							iconData.isAccord = false;
						}
						else
						{
							iconData.isAccord = true;
							iconData.lvOpen = this.arrLevel[i];
						}
						this.listBottom.DataProvider.Add(iconData);
					}
				}
				for (int i = 1; i < 23; i++)
				{
					if (i != int.Parse(iconNumArr[2]))
					{
						FamilyIconData iconData = new FamilyIconData();
						iconData.pos = 3;
						iconData.index = i;
						if (this.mMain.FamilyLevel >= this.arrLevel[i])
						{
							iconData.isAccord = false;
						}
						else
						{
							iconData.isAccord = true;
							iconData.lvOpen = this.arrLevel[i];
						}
						this.listBottom.DataProvider.Add(iconData);
					}
				}
			}
		}
		
		/// <summary>
		/// Clears isSelected on the previously stored item and pushes the change through
		/// UpdateItem, then marks and pushes the clicked item. This keeps exactly one selected item
		/// per list. Clicking the item that is already selected leaves it selected, because the
		/// second step marks it again. The type argument is ignored.
		/// </summary>
		private void OnChangeIcon(string type, object data)
		{
			FamilyIconData iconData = data as FamilyIconData;
			switch (iconData.pos)
			{
			case 1:
				this.iconTop.isSelected = false;
				this.listTop.DataProvider.UpdateItem(this.iconTop);
				iconData.isSelected = true;
				this.listTop.DataProvider.UpdateItem(iconData);
				this.iconTop = iconData;
				// Keeps the preview sprite and the counter in step with the new choice, using the
				// same "pos_index" sprite naming as CommitData.
				this.SprTop.spriteName = "1_" + iconData.index.ToString();
				this.mLblIconNum1.text = iconData.index.ToString() + "/36";
				break;
			case 2:
				this.iconMiddle.isSelected = false;
				this.listMiddle.DataProvider.UpdateItem(this.iconMiddle);
				iconData.isSelected = true;
				this.listMiddle.DataProvider.UpdateItem(iconData);
				this.iconMiddle = iconData;
				this.SprMiddle.spriteName = "2_" + iconData.index.ToString();
				this.mLblIconNum2.text = iconData.index.ToString() + "/12";
				break;
			case 3:
				this.iconBottom.isSelected = false;
				this.listBottom.DataProvider.UpdateItem(this.iconBottom);
				iconData.isSelected = true;
				this.listBottom.DataProvider.UpdateItem(iconData);
				this.iconBottom = iconData;
				this.SprBottom.spriteName = "3_" + iconData.index.ToString();
				this.mLblIconNum3.text = iconData.index.ToString() + "/22";
				break;
			}
		}
		
		/// <summary>
		/// Scrolls the top list so the current icon comes into view; indices 1–4 need no scroll.
		/// Example: index 10 gives x = (10 − 4) × −110 − 166 = −826, and SpringPanel eases the
		/// scroll view's panel there with strength 50.
		/// </summary>
		private void OnFinishTopList()
		{
			if (this.mMain.iconNum != "")
			{
				string[] iconNumArr = this.mMain.iconNum.Split(new char[]
				{
					','
				});
				if (int.Parse(iconNumArr[0]) > 4)
				{
					int iNum = int.Parse(iconNumArr[0]);
					Vector3 pos = new Vector3((float)(iNum - 4) * -110f - 166f, 0f);
					SpringPanel.Begin(this.listTop.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, pos, 50f);
				}
			}
		}
		
		private void OnFinishMiddleList()
		{
			if (this.mMain.iconNum != "")
			{
				string[] iconNumArr = this.mMain.iconNum.Split(new char[]
				{
					','
				});
				if (int.Parse(iconNumArr[1]) > 4)
				{
					int iNum = int.Parse(iconNumArr[1]);
					Vector3 pos = new Vector3((float)(iNum - 4) * -110f - 166f, 0f);
					SpringPanel.Begin(this.listMiddle.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, pos, 50f);
				}
			}
		}
		
		private void OnFinishBottomList()
		{
			if (this.mMain.iconNum != "")
			{
				string[] iconNumArr = this.mMain.iconNum.Split(new char[]
				{
					','
				});
				if (int.Parse(iconNumArr[2]) > 4)
				{
					int iNum = int.Parse(iconNumArr[2]);
					Vector3 pos = new Vector3((float)(iNum - 4) * -110f - 166f, 0f);
					SpringPanel.Begin(this.listBottom.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, pos, 50f);
				}
			}
		}
		
		/// <summary>
		/// Clears the static instance reference before removing the popup's game object through
		/// PopupManager.
		/// </summary>
		private void Close()
		{
			FamilyChangeIconPopup.mInstance = null;
			PopupManager.RemovePopup(gameObject,true);
		}
		
		protected override void OnDestroy()
		{
		}
	}
}
