/*
 * Runs the alchemy material picker. Three tabs filter every XmlAlchemySeed by quality, and picking
 * an item asks the alchemy model to make that material before the popup closes. The selected
 * quality is kept in status on the AlchemyViewPopup script cast in InitLSharp, so it is shared
 * with that script. Tab clicks and CommitData both rebuild the list and the tab highlight through
 * ChangeList, and CommitData also locks the second and third tabs by player level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	class LAlchemyViewPopup : LSharpBehaviour
	{
		private AlchemyViewPopup mMain;			//界面
		private AlchemyModel mModel;
		
		private UILabel mLblTitle;
		private UILabel mLblToggle1;
		private UILabel mLblToggle2;
		private UILabel mLblToggle3;
		private UILabel mLblToggleDesc2;
		private UILabel mLblToggleDesc3;
		private UISprite mSprToggle1;
		private UISprite mSprToggle2;
		private UISprite mSprToggle3;
		private UIButton mBtnClose;
		private UIListContent mList;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			// The tab handlers, ChangeList and CommitData all read status through mMain, so they
			// depend on this cast finding an AlchemyViewPopup.
			mMain = mScript as AlchemyViewPopup;
		}
		
		protected override void Start ()
		{
			mModel = ModelManager.GetModel <AlchemyModel>();
			
			mLblTitle = UnityHelper.GetLabel (transform, "Title/Label");
			mLblToggle1 = UnityHelper.GetLabel (transform, "Top/Toggle1/Label");
			mLblToggle2 = UnityHelper.GetLabel (transform, "Top/Toggle2/Label");
			mLblToggle3 = UnityHelper.GetLabel (transform, "Top/Toggle3/Label");
			mLblToggleDesc2 = UnityHelper.GetLabel (transform, "Top/Label1");
			mLblToggleDesc3 = UnityHelper.GetLabel (transform, "Top/Label2");
			
			mLblTitle.text = XmlModel.GetLanguage ("alchemy_alchemyPopTitle");
			mLblToggle1.text = XmlModel.GetLanguage ("alchemy_alchemyPopTitle1");
			mLblToggle2.text = XmlModel.GetLanguage ("alchemy_alchemyPopTitle2");
			mLblToggle3.text = XmlModel.GetLanguage ("alchemy_alchemyPopTitle3");
			mLblToggleDesc2.text = XmlModel.GetLanguage ("alchemy_alchemyPopTitleDesc2");
			mLblToggleDesc3.text = XmlModel.GetLanguage ("alchemy_alchemyPopTitleDesc3");
			
			mSprToggle1 = UnityHelper.GetSprite (transform, "Top/Toggle1");
			mSprToggle2 = UnityHelper.GetSprite (transform, "Top/Toggle2");
			mSprToggle3 = UnityHelper.GetSprite (transform, "Top/Toggle3");
			UIEventListener.Get(mSprToggle1.gameObject).onClick = OnChangeToggle1;
			UIEventListener.Get(mSprToggle2.gameObject).onClick = OnChangeToggle2;
			UIEventListener.Get(mSprToggle3.gameObject).onClick = OnChangeToggle3;
			
			mBtnClose = UnityHelper.GetButton (transform, "Btn_close");
			EventDelegate.Add(mBtnClose.onClick, OnClickClose);
			
			mList = UnityHelper.GetObject(transform, "ListMaterial/List").GetComponent<UIListContent>();
			mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyMaterialItemRenderer", "Alchemy");
			mList.DataProvider = new ListCollection();
			mList.eventHandler = OnClickItem;
			
			base.Start ();
		}
		
		/// <summary>
		/// Every item event closes the popup; only makeMaterial, whose data is an XmlAlchemySeed,
		/// also sends a make request.
		/// </summary>
		private void OnClickItem (string type, object data)
		{
			if (type.Equals("makeMaterial"))
			{
				XmlAlchemySeed value = data as XmlAlchemySeed;
				mModel.RequestMakeMaterial(value.id);
			}
			
			Close();
		}
		
		private void OnChangeToggle1 (GameObject go)
		{
			// Clicking the tab that is already selected returns early, so the list is not rebuilt.
			if (mMain.status == (int)AlchemyStatusType.TopQuality)
			{
				return;
			}
			mMain.status = (int)AlchemyStatusType.TopQuality;
			
			ChangeList();
		}
		
		private void OnChangeToggle2 (GameObject go)
		{
			if (mMain.status == (int)AlchemyStatusType.IntermediateQuality)
			{
				return;
			}
			mMain.status = (int)AlchemyStatusType.IntermediateQuality;
			
			ChangeList();
		}
		
		private void OnChangeToggle3 (GameObject go)
		{
			if (mMain.status == (int)AlchemyStatusType.OrdinaryQuality)
			{
				return;
			}
			mMain.status = (int)AlchemyStatusType.OrdinaryQuality;
			
			ChangeList();
		}
		
		private void ChangeList ()
		{
			mList.DataProvider.Clear();
			// Only seeds whose quality equals the status number are listed, so the
			// AlchemyStatusType values must match the seed quality numbers.
			List<XmlAlchemySeed> seeds = XmlModel.GetAll<XmlAlchemySeed>();
			for (int i = 0; i < seeds.Count; i++)
			{
				if (seeds[i].quality == mMain.status)
				{
					mList.DataProvider.Add(seeds[i]);
				}
			}
			
			// Every tab is first reset to tab3 with the first colour tag, then the selected one
			// gets tab4 and the second tag; the [rrggbb]...[-] wrapping is NGUI label colour
			// markup. With any other status, no tab is highlighted.
			mSprToggle1.spriteName = "tab3";
			mSprToggle2.spriteName = "tab3";
			mSprToggle3.spriteName = "tab3";
			mLblToggle1.text = "[dfd382]" + XmlModel.GetLanguage ("alchemy_alchemyPopTitle1") + "[-]";
			mLblToggle2.text = "[dfd382]" + XmlModel.GetLanguage ("alchemy_alchemyPopTitle2") + "[-]";
			mLblToggle3.text = "[dfd382]" + XmlModel.GetLanguage ("alchemy_alchemyPopTitle3") + "[-]";
			
			if (mMain.status == (int)AlchemyStatusType.TopQuality)
			{
				mSprToggle1.spriteName = "tab4";
				
				mLblToggle1.text = "[e87d13]" + XmlModel.GetLanguage ("alchemy_alchemyPopTitle1") + "[-]";
			}
			else if (mMain.status == (int)AlchemyStatusType.IntermediateQuality)
			{
				mSprToggle2.spriteName = "tab4";
				
				mLblToggle2.text = "[e87d13]" + XmlModel.GetLanguage ("alchemy_alchemyPopTitle2") + "[-]";
			}
			else if (mMain.status == (int)AlchemyStatusType.OrdinaryQuality)
			{
				mSprToggle3.spriteName = "tab4";
				
				mLblToggle3.text = "[e87d13]" + XmlModel.GetLanguage ("alchemy_alchemyPopTitle3") + "[-]";
			}
		}
		
		private void OnClickClose ()
		{
			AudioManager.PlayCloseSound ();
			
			AlchemyViewPopup.Hide();
		}
		
		protected void CommitData()
		{
			// With status All, the list is left as it is.
			if (mMain.status != (int)AlchemyStatusType.All)
			{
				ChangeList();
			}
			// A level below 50 locks tab 2 and a level below 70 locks tab 3: the title label
			// hides, the description label shows and the collider stops clicks. Example: at level
			// 60 only tab 2 is unlocked.
			mLblToggleDesc2.gameObject.SetActive((GlobalModel.GetUser().level < 50 ? true : false));
			mLblToggleDesc3.gameObject.SetActive((GlobalModel.GetUser().level < 70 ? true : false));
			mLblToggle2.gameObject.SetActive((GlobalModel.GetUser().level < 50 ? false : true));
			mLblToggle3.gameObject.SetActive((GlobalModel.GetUser().level < 70 ? false : true));
			mSprToggle2.gameObject.GetComponent<BoxCollider>().enabled = GlobalModel.GetUser().level < 50 ? false : true;
			mSprToggle3.gameObject.GetComponent<BoxCollider>().enabled = GlobalModel.GetUser().level < 70 ? false : true;
		}
		
		private void Close()
		{
			// Item picks clear the static mInstance and remove the popup through PopupManager,
			// while the close button calls AlchemyViewPopup.Hide instead.
			AlchemyViewPopup.mInstance = null;
			PopupManager.RemovePopup(this.gameObject);
		}
		
		protected override void OnDestroy ()
		{
		}
	}
}
