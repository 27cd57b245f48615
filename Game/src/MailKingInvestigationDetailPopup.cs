/*
 * Shows a mail's detail: a description built from a letter template with the defender's nickname
 * and coordinates, a defense summary item, and the defender's heroes as clickable heads. Show
 * creates one shared instance on first use and afterwards only replaces its mail and handler and
 * calls InvalidNow. Show assigns mData right after instantiation, before Unity runs Start, so the
 * SetData call in Start can read it. Deleting goes through a confirmation and reports "DeleteMail"
 * to the caller's handler.
 */
using UnityEngine;

public class MailKingInvestigationDetailPopup : Popup {
	/// <summary>
	/// The single live popup; Show reuses it while it is non-null instead of instantiating another.
	/// </summary>
	private static MailKingInvestigationDetailPopup mInstance;

	private UISprite mSprCenterBg;
	private UISprite mSprDefense;
	private UILabel mLblTime;
	private UILabel mLblTitle;
	private GameObject mGoTitle;
	private GameObject mGoTips;
	private GameObject mGoBattleBrief;
	private UIButton mBtnDelete;
	private UILabel mLblDesc;
	private UILabel mLblDesc2;
	private UIListContent mHeroListContent;
	private UILabel mHeroTips;

	private EmailData mData;
	private ListCollection mListHero;
	private UIMailInvestigationDetailItemRenderer mDefenseItem;

	/// <summary>
	/// Set by Show on each call; receives ("DeleteMail", mData) once the user confirms deletion.
	/// </summary>
	public TypeEventHandler eventHandler;

	protected override void Start() {
		mSprCenterBg = UnityHelper.GetSprite(transform, "CenterBg");
		mGoTitle = UnityHelper.GetObject (transform, "Title");
		mLblTitle = UnityHelper.GetLabel(mGoTitle, "Label");
		mLblTime = UnityHelper.GetLabel(transform, "Time");
		mGoTips = UnityHelper.GetObject(transform, "Tips");
		mGoBattleBrief = UnityHelper.GetObject(transform, "BattleBrief");
		mLblDesc = UnityHelper.GetLabel(mGoTips, "Label");
		mLblDesc2 = UnityHelper.GetLabel(mGoTips, "Label2");
		mBtnDelete = UnityHelper.GetButton(transform, "Delete");
		UnityHelper.GetLabel(mBtnDelete, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
		mLblDesc2.text = XmlModel.GetLanguage("mail_fangshouyingxiong");
		mSprDefense = UnityHelper.GetSprite(mGoBattleBrief, "Defense");
		mHeroListContent = UnityHelper.Get<UIListContent>(transform, "HeroInfo/ListContent");
		mHeroListContent.ItemRenderer = AssetManager.LoadAtModule("MailGeneralHeadItemRenderer","Mail");
		mHeroListContent.eventHandler = onHeroItem;
		mHeroTips = UnityHelper.GetLabel(transform, "HeroTips");

		EventDelegate.Add(mBtnDelete.onClick, OnClickDelete);
		EventDelegate.Add(UnityHelper.GetButton(mGoTitle, "Close").onClick, OnClose);

		// A click anywhere on the popup's own object also closes it.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
			Close();
		};

		mDefenseItem = UnityHelper.Get<UIMailInvestigationDetailItemRenderer>(mGoBattleBrief, "Defense");
		mListHero = new ListCollection();

		// SetData runs here because Start is the first point where the looked-up widgets exist.
		SetData();
		mDefenseItem.InvalidNow();

		base.Start();
	}

	/// <summary>
	/// On "clickHead", opens the hero check popup for that hero's id and level. The owner is the
	/// defender in dkinfo[0], whose nickname and userid are passed along.
	/// </summary>
	private void onHeroItem(string type, object data) {
		if (type == "clickHead") {
			GeneralsItemValue ghv = data as GeneralsItemValue;
			if (mData != null && mData.emailValue.battle_content .dkinfo[0].userinfo!= null) {
                CheckHeroPopup.Show(ghv.hero.hero_id,ghv.hero.level,mData.emailValue.battle_content.dkinfo[0].userinfo.nickname,mData.emailValue.battle_content.dkinfo[0].userinfo.userid);
			}
		}
	}
	void OnEventHandler(string type,object data) {

	}

	void SetData() {
		if (mData != null) {
            XmlBigMapLetter letterXml = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
            MapEmailValue mapXml = new MapEmailValue();
            if (mData.emailValue.battle_content != null)
            {
                mapXml = mData.emailValue.battle_content;
            }
			
            if (letterXml != null)
            {
                // For example, a one-placeholder template with nickname Bob at (12, 34) yields the
                // template with "[Bob]", then the mail_chegngong language text, then " (X:12
                // Y:34)".
                mLblDesc.text = string.Format(letterXml.content,"[" + mapXml.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_chegngong") + GetPosition(mapXml.dkinfo[0].userinfo.x, mapXml.dkinfo[0].userinfo.y);
			}
            mLblTitle.text = letterXml.title;
			mDefenseItem.Data = mapXml;
			// Cleared first so a repeated SetData does not append heroes to the previous list.
			mListHero.Clear();

			if (mData.emailValue.battle_content.dkinfo[0].herovo != null && mData.emailValue.battle_content.dkinfo[0].herovo.Length > 0) {

				// Each defender hero is copied field by field into a fresh HeroValue for the head
				// renderer.
				foreach (HeroOnFormListValue hero in mData.emailValue.battle_content.dkinfo[0].herovo) {
					GeneralsItemValue gv = new GeneralsItemValue();
					gv.hero = new HeroValue ();
					gv.hero.level = hero.hero_lv;
					gv.hero.hero_id = hero.hero_id;
					gv.hero.quality_id = hero.qua;
					gv.hero.star = hero.star;
                    gv.hero.new_star = hero.new_star;
					mListHero.Add (gv);
				}
			} 
			mHeroListContent.DataProvider = mListHero;
			// The no-defender tip is shown only when the hero list ends up empty.
			mHeroTips.gameObject.SetActive (mHeroListContent.DataProvider.Count == 0);
			mHeroTips.text = XmlModel.GetLanguage("mail_meiyoufangshouyingxiong");
		}
	}

	void OnClickDelete() {
		AudioManager.PlayButtonSound();
		// Only select == 1 counts as confirmation; any other choice leaves the popup open. The
		// popup closes after confirmation even when no handler is set.
		Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"),XmlModel.GetLanguage("com_tips") , 2, null, (select) => {
			if (select == 1) {
				if (eventHandler != null) {
					eventHandler("DeleteMail", mData);
				}
				Close();
			}
		});
	}

	void Close() {
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(gameObject);
	}

	static public void Show(EmailData data,TypeEventHandler handler,Transform parent) {
		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtModule ("MailKingInvestigationDetailPopup", "Mail");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(go,true,false,parent);
			mInstance = go.GetComponent<MailKingInvestigationDetailPopup>();
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
		mInstance.eventHandler = handler;
	}

	/// <summary>
	/// For x = 12 and y = 34 this returns " (X:12 Y:34)", with a leading space so it can be
	/// appended to other text.
	/// </summary>
	private string GetPosition(int x, int y)
	{
		return " (X:" + x + " Y:" + y + ")";
	}
}
