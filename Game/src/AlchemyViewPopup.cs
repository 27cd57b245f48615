/*
 * Shows the alchemy seeds of one quality tier at a time, behind three tabs, and sends a make
 * request when one is chosen. status holds the selected tier; Show sets it, defaulting to
 * CHECKTYPE.BUILD, and CommitData rebuilds the list for it, while clicks on another tab change it
 * and rebuild. CommitData also locks the second tab below level 50 and the third below level 70,
 * showing a description label in place of the tab label and disabling the tab's collider. Picking
 * any row closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AlchemyViewPopup:UIAutoCommitBehaviour
{
	/// <summary>
	/// The status Show opens with: 1, as the building opens it.
	/// </summary>
	public class CHECKTYPE
	{
		public const int BUILD = 1;
	}

	public static AlchemyViewPopup mInstance = null;
	private AlchemyModel mModel;
	/// <summary>
	/// Selected tier: 0 draws no list, and 1 to 3 match XmlAlchemySeed.quality.
	/// </summary>
	public int status = 0;

	private UILabel mLblTitle = null;
	private UILabel mLblToggle1 = null;
	private UILabel mLblToggle2 = null;
	private UILabel mLblToggle3 = null;
	private UILabel mLblToggleDesc2 = null;
	private UILabel mLblToggleDesc3 = null;
	private UISprite mSprToggle1 = null;
	private UISprite mSprToggle2 = null;
	private UISprite mSprToggle3 = null;
	private UIButton mBtnClose = null;
	private UIListContent mList = null;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<AlchemyModel>();
		mLblTitle = UnityHelper.GetLabel(transform,"Title/Label");
		mLblToggle1 = UnityHelper.GetLabel(transform,"Top/Toggle1/Label");
		mLblToggle2 = UnityHelper.GetLabel(transform,"Top/Toggle2/Label");
		mLblToggle3 = UnityHelper.GetLabel(transform,"Top/Toggle3/Label");

		mLblToggleDesc2 = UnityHelper.GetLabel(transform,"Top/Label1");
		mLblToggleDesc3 = UnityHelper.GetLabel(transform,"Top/Label2");

		mLblTitle.text = XmlModel.GetLanguage("alchemy_alchemyPopTitle");
		mLblToggle1.text = XmlModel.GetLanguage("alchemy_alchemyPopTitle1");
		mLblToggle2.text = XmlModel.GetLanguage("alchemy_alchemyPopTitle2");
		mLblToggle3.text = XmlModel.GetLanguage("alchemy_alchemyPopTitle3");
		mLblToggleDesc2.text = XmlModel.GetLanguage("alchemy_alchemyPopTitleDesc2");
		mLblToggleDesc3.text = XmlModel.GetLanguage("alchemy_alchemyPopTitleDesc3");
		
		mSprToggle1 = UnityHelper.GetSprite(transform, "Top/Toggle1");
		mSprToggle2 = UnityHelper.GetSprite(transform, "Top/Toggle2");
		mSprToggle3 = UnityHelper.GetSprite(transform, "Top/Toggle3");
		UIEventListener.Get(mSprToggle1.gameObject).onClick = this.OnChangeToggle1;
		UIEventListener.Get(mSprToggle2.gameObject).onClick = this.OnChangeToggle2;
		UIEventListener.Get(mSprToggle3.gameObject).onClick = this.OnChangeToggle3;

		mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
		EventDelegate.Add(mBtnClose.onClick,new EventDelegate.Callback(this.OnClickClose));
		
		mList = UnityHelper.Get<UIListContent>(transform, "ListMaterial/List");
		mList.ItemRenderer =AssetManager.LoadAtModule("AlchemyMaterialItemRenderer","Alchemy");
		mList.DataProvider = new ListCollection();
		mList.eventHandler = new TypeEventHandler(this.OnClickItem);
		base.Start();
	}

	/// <summary>
	/// Any row event closes the popup, but only "makeMaterial" sends a make request for the seed's
	/// id.
	/// </summary>
	private void OnClickItem(string type, object data)
	{
		if(type.Equals("makeMaterial"))
		{
			XmlAlchemySeed xmlAlchByItemQuality = data as XmlAlchemySeed;
			mModel.RequestMakeMaterial(xmlAlchByItemQuality.id);
		}
		Close();
	}
	
	/// <summary>
	/// A click on the tab already selected returns early and does not rebuild the list.
	/// </summary>
	private void OnChangeToggle1(GameObject go)
	{
		if(status ==1) return;
		status = 1;
		ChangeList();
	}
	private void OnChangeToggle2(GameObject go)
	{
		if(status ==2) return;
		status = 2;
		ChangeList();
	}
	private void OnChangeToggle3(GameObject go)
	{
		if(status == 3) return;
		status = 3;
		ChangeList();
	}
	/// <summary>
	/// Keeps only the seeds whose quality equals status, then resets all three tabs to the
	/// unselected sprite and label color before marking the selected one, so a status outside 1 to
	/// 3 leaves no tab marked.
	/// </summary>
	private void ChangeList()
	{
		mList.DataProvider.Clear();
		List<XmlAlchemySeed> xmlAlchByQualityList = XmlModel.GetAll<XmlAlchemySeed>();
		for(int i=0;i<xmlAlchByQualityList.Count;i++)
		{
			if(xmlAlchByQualityList[i].quality == status)
			{
				mList.DataProvider.Add(xmlAlchByQualityList[i]);
			}
		}
		mSprToggle1.spriteName = "tab3";
		mSprToggle2.spriteName = "tab3";
		mSprToggle3.spriteName = "tab3";

		mLblToggle1.text ="[dfd382]"+ XmlModel.GetLanguage("alchemy_alchemyPopTitle1")+"[-]";
		mLblToggle2.text ="[dfd382]"+ XmlModel.GetLanguage("alchemy_alchemyPopTitle2")+"[-]";
		mLblToggle3.text ="[dfd382]"+ XmlModel.GetLanguage("alchemy_alchemyPopTitle3")+"[-]";
		if(status == 1)
		{
			mSprToggle1.spriteName = "tab4";
			mLblToggle1.text ="[e87d13]"+ XmlModel.GetLanguage("alchemy_alchemyPopTitle1")+"[-]";
		}else if(status == 2)
		{
			mSprToggle2.spriteName = "tab4";
			mLblToggle2.text ="[e87d13]"+ XmlModel.GetLanguage("alchemy_alchemyPopTitle2")+"[-]";
		}else if(status == 3)
		{
			mSprToggle3.spriteName = "tab4";
			mLblToggle3.text ="[e87d13]"+ XmlModel.GetLanguage("alchemy_alchemyPopTitle3")+"[-]";
		}
	}
	
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		Hide();
	}
	
	protected override void CommitData()
	{
		if(status!=0)
		{
			ChangeList();
		}
		// Each locked tab swaps its label for a description and loses its collider so it cannot be
		// clicked, e.g. at level 55 the second tab is open and the third is still locked.
		mLblToggleDesc2.gameObject.SetActive(GlobalModel.GetUser().level>=50?false:true);
		mLblToggleDesc3.gameObject.SetActive(GlobalModel.GetUser().level>=70?false:true);

		mLblToggle2.gameObject.SetActive(GlobalModel.GetUser().level<50?false:true);
		mLblToggle3.gameObject.SetActive(GlobalModel.GetUser().level<70?false:true);
		mSprToggle2.gameObject.GetComponent<BoxCollider>().enabled=GlobalModel.GetUser().level<50?false:true;
		mSprToggle3.gameObject.GetComponent<BoxCollider>().enabled=GlobalModel.GetUser().level<70?false:true;
	}
	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(this.gameObject,true,true,parent);
	}
	private void Close()
	{
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject,true);
	}

	/// <summary>
	/// Calling again while open changes the tier and redraws the same popup; handler is not used.
	/// </summary>
	public static void Show(int status = 1,  TypeEventHandler handler = null, Transform parent = null)
	{
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("AlchemyViewPopup","Alchemy");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<AlchemyViewPopup>();
			mInstance.Open(parent);
		}
		mInstance.status = status;
		mInstance.InvalidNow();
	}
	
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	protected void OnDestroy()
	{
	}
}
