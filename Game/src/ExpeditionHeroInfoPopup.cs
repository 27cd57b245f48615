/*
 * Shows a popup with one hero's body picture and name. Show loads a new popup on every call, adds
 * it to PopupManager, stores the XmlHero and calls InvalidNow so CommitData draws it. OnClose
 * drops the stored hero.
 */
using UnityEngine;

public class ExpeditionHeroInfoPopup : Popup {

	//属性
	private UITexture mBodyRender;
	private UILabel mHeroName;
	
	private XmlHero mXml;
	
	protected override void Start(){
		
		//显示界面的组件
		Transform light = UnityHelper.GetObject(transform ,"Light").transform;
		mBodyRender = UnityHelper.Get<UITexture> (light,"Body");
		mHeroName = UnityHelper.GetLabel(transform,"Text/Name");
		
		UILabel label = UnityHelper.GetLabel(transform,"Text/Label");
		label.text = XmlModel.GetLanguage("expedition_hero_tips");
		
		base.Start();
	}
	
	
	private void OnClick(){
		OnClose();
	}
	
	protected override void CommitData(){
		
		//英雄身体
		if(mXml != null){
			// Nothing is drawn until a hero is set. The texture is sized to its pixels, then
			// scaled by 1.5.
			mBodyRender.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(mXml.body_photo_id));
			mBodyRender.MakePixelPerfect();
			mBodyRender.transform.localScale = new Vector3(1.5f,1.5f);
			mHeroName.text = mXml.name;
		}
	}
	
	protected override void OnClose ()
	{
		base.OnClose ();
		mXml = null;
	}
	
	//---------------------------------静态函数---------------------------
	public static void Show(XmlHero xml){
		GameObject ui =AssetManager.LoadAtModule("ExpeditionHeroInfoPopup","Expedition");
		GameObject go =Instantiate(ui) as GameObject;
		ExpeditionHeroInfoPopup popup = go.GetComponent<ExpeditionHeroInfoPopup>();
		PopupManager.AddPopup(go,true);
		popup.mXml = xml;
		popup.InvalidNow();
	}
	
	
}
