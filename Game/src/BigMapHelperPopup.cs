/*
 * Help popup with one tab per XmlTutorialShow row. Choosing a tab shows that row's picture, plus
 * its teach_text1 split on '|' into stacked labels. Start caches the parts and then calls
 * CommitData to set up the tabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigMapHelperPopup : UIScriptBehaviour {
	
	private UILabel mTitle;
	private UITexture mTexture;
	private UIToggle[] mToggles;
	private GameObject mLayout;
	
	private GameObject mRenderPrefab;
	private UIScrollView mScrollView;
	private List<UILabel> mRenders;

	protected override void Start() {
		mTitle = UnityHelper.GetLabel(transform, "Title");
		mTitle.text = XmlModel.GetLanguage("bigmap_yindao");
		mTexture = UnityHelper.Get<UITexture>(transform, "Texture");
		GameObject menu = UnityHelper.GetObject(transform, "Menu");
		mToggles = menu.GetComponentsInChildren<UIToggle>();
		mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
		mLayout = UnityHelper.GetObject(transform, "ScrollView/Layout");
		mRenderPrefab = AssetManager.LoadAtControls("LabelScrollItem");
		mRenders = new List<UILabel>();
		UIButton closeButton = UnityHelper.GetButton(transform, "Background/btnClose");
		EventDelegate.Add(closeButton.onClick, OnClickClose);
		base.Start();
		CommitData();
	}
	
	protected override void CommitData() {
		List<XmlTutorialShow> config = XmlModel.GetAll<XmlTutorialShow>();
		for (int i = 0; i < mToggles.Length; i++) {
			// Tabs beyond the row count are hidden, but every toggle still gets the change
			// handler.
			mToggles[i].gameObject.SetActive(i < config.Count);
			EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
			if (i < config.Count) {
				UILabel label = mToggles[i].GetComponentInChildren<UILabel>();
				label.text = config[i].teach_title;
			}
		}
	}
	
	private void UpdateText(string[] text) {
		// Labels are pooled: one is added only when the text has more lines than any earlier text,
		// and labels left over are hidden.
		for (int i = mRenders.Count; i < text.Length; i++) {
			GameObject go = NGUITools.AddChild(mLayout, mRenderPrefab);
			mRenders.Add(go.GetComponent<UILabel>());
		}
		float y = 0;
		for (int i = 0; i < mRenders.Count; i++) {
			mRenders[i].gameObject.SetActive(i < text.Length);
			if (i < text.Length) {
				mRenders[i].text = text[i];
				mRenders[i].MakePixelPerfect();
				mRenders[i].transform.localPosition = new Vector3(0, -y);
				// Each label sits below the one before with a 10-unit gap, so heights 40 and 60
				// place them at 0 and -50.
				y += mRenders[i].height + 10;
			}
		}
		mScrollView.ResetPosition();
	}
	
	private void OnChangeToggle() {
		AudioManager.PlayButtonSound();
		UIToggle toggle = UIToggle.current;
		// onChange also fires when a tab turns off, and that case is ignored.
		if (toggle.value) {
			// The row id comes from the toggle's name, not its index; Toggle3 loads row 3.
			int id = int.Parse(toggle.name.Replace("Toggle", string.Empty));
			XmlTutorialShow config = XmlModel.Get<XmlTutorialShow>(id);
			if (config != null) {
				mTexture.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Image", config.picture_name));
				mTexture.MakePixelPerfect();
				UpdateText(config.teach_text1.Split('|'));
			}
		}
	}
	
	private void OnClickClose() {
		GameObject.Destroy(gameObject);
	}
}
