/*
 * Shared base for activity tab pages. InitLSharp keeps the hosting script as an
 * ActivityCommonView. Start reads the tab data, finds the tips label, tips button, scroll panel
 * and list, and sets a default item renderer with OnClickButton as the list handler. Subclasses
 * call base.Start first and then add their own observers or replace the renderer.
 */
using UnityEngine;

namespace SLGLibrary
{
	internal class LActivityCommonView : LSharpBehaviour
	{
		protected UILabel mLbTips;
		protected UIPanel mScrollPanel;
		protected UIListContent mList;
		protected ListCollection mListCollection;
		protected ActivityModel mModel;

		protected string mTips = "";
		protected ActivityCommonView mActComView;
		protected TabData mTabData;
	
		protected override void InitLSharp(object data){
			base.InitLSharp(data);
			mActComView = mScript as ActivityCommonView;
		}

		protected override void Start() {
			base.Start();
			mModel = ModelManager.GetModel<ActivityModel>();
			mLbTips = UnityHelper.GetLabel(transform, "TipsScrollView/lbTips");
			UIButton btnTips = UnityHelper.GetButton(transform, "TipsScrollView/btnTips");
			EventDelegate.Add(btnTips.onClick, OnClickTipsButton);

			// mTips keeps the tab description so that subclasses can append it and the tips popup
			// can show it.
			var actTabdata = mActComView.TabData() as ActTabData;

			mTips = actTabdata.desc;
			mScrollPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
			mList = UnityHelper.GetComponent (mScrollPanel, "ListContent", "UIListContent") as UIListContent;
			mList.ItemRenderer = LoadItem ("ActivityCommonItemRenderer");
			mList.eventHandler = OnClickButton;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
		}

		protected GameObject LoadItem (string name)
		{
			// Loads through the host script, from the Activity module.
			return mActComView.LoadItemAtModule (name, "Activity");
		}

		protected virtual void OnClickButton(string type,object data){
	
		}
		
		protected void OnClickTipsButton()
		{
			AudioManager.PlayButtonSound();
			LabelScrollPopup.Show(mTips, XmlModel.GetLanguage("activity_slotshuomingtips"));
		}
		
		protected virtual void OnEnable()
		{
			
		}
		
		protected virtual void OnDisable()
		{
			
		}

		public void SetTabData(TabData data)
		{
			mTabData = data;
		}

		/// <summary>
		/// Reads and writes through mTabData.window, so SetTabData must have been called first.
		/// </summary>
		public int selectIndex{
			get{
				return mTabData.window.selectIndex;
			}
			set{
				mTabData.window.selectIndex = value;
			}
		}

		protected GameObject LoadViewAtModule(string name,string module)
		{
			return LoadPartAtModule(name,"view",module);
		}

		public GameObject LoadItemAtModule(string name, string module)
		{
			return LoadPartAtModule(name,"item",module);
		}

		/// <summary>
		/// The asset path is part/name. For example, LoadItemAtModule("X", "Activity") loads
		/// "item/X".
		/// </summary>
		protected GameObject LoadPartAtModule(string name, string part, string module){
			return AssetManager.LoadAtModule (part+"/"+name, module);
		}
	}
}
