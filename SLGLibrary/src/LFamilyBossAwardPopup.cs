/*
 * Shows the family boss award popup. Start sets the title, wires the close button and gives the
 * list its renderer and an empty provider. CommitData then fills that list with every row of the
 * XmlFamilyBossAward table.
 */
using System.Collections;
using UnityEngine;

namespace SLGLibrary
{
	class LFamilyBossAwardPopup:LSharpBehaviour
	{
		private FamilyBossAwardPopup mMain;
		
		private UILabel mLblTitle;
		
		private UIButton mBtnClose;
		
		private UIListContent mList;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			// The cast yields null if mScript is not a FamilyBossAwardPopup.
			mMain = mScript as FamilyBossAwardPopup;
		}
		
		protected override void Start()
		{
			mLblTitle = UnityHelper.GetLabel (this.transform, "Title");
			mLblTitle.text = XmlModel.GetLanguage ("family_bossAwardTitle");

			mBtnClose = UnityHelper.GetButton (this.transform, "Btn_close");
			EventDelegate.Add (mBtnClose.onClick, OnClickClose);
			
			mList = UnityHelper.GetObject (this.transform, "ListAward/List").GetComponent<UIListContent> ();
			mList.ItemRenderer = AssetManager.LoadAtModule ("FamilyBossAwardItemRenderer", "Family");
			mList.DataProvider = new ListCollection ();
			// base.Start is called last here, after the list is ready.
			base.Start ();
		}
		
		/// <summary>
		/// 点击关闭
		/// </summary>
		private void OnClickClose()
		{
			AudioManager.PlayCloseSound ();
			FamilyBossAwardPopup.Hide();
		}
		
		protected void CommitData ()
		{
			ArrayList list = XmlModel.GetAll("XmlFamilyBossAward");
			// Clearing first makes repeated calls replace the rows instead of appending to them.
			mList.DataProvider.Clear();

			for (int i = 0; i < list.Count; i++) 
			{
				mList.DataProvider.Add(list[i]);
			}
		}

		private void Close()
		{
			// The static instance is cleared before the popup object is removed.
			FamilyBossAwardPopup.mInstance = null;
			PopupManager.RemovePopup(this.gameObject, true);
		}

		protected override void OnDestroy()
		{		
		}
	}
}
