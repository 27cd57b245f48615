/*
 * Shows another player's profile: portrait, level, rank, power, formation, guild badge and hero
 * list, with an optional button to fight in the arena or to rob in alchemy. Show accepts one of
 * three data types. A DefianterValue is drawn directly, while a RankUserPowerValue or a
 * BattleProsperityListValue sets mType to 2 or 1, so that CommitData first asks RankingModel for
 * the player's details. The model's Player_info notification reaches PlayerInfo, which copies the
 * first returned entry into a DefianterValue, sets mType to 0 and calls CommitData again to draw
 * it. Clicking a hero opens its detail popup, and the fight button sends a request to ArenaModel
 * or AlchemyModel and then closes the popup.
 */
using UnityEngine;

public class ArenaPlayerInfoPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// -1 means there is no prosperity value. CommitData writes the prosperity labels only when
    /// this is 0 or more.
    /// </summary>
    public int mProsperity = -1;
    /// <summary>
    /// The rank passed in by the caller. PlayerInfo copies it into mValue.order_num.
    /// </summary>
    public int mRanking = -1;
    public DefianterValue mValue;
    public BattleProsperityListValue mBattleValue;
    /// <summary>
    /// 0 draws mValue directly. 1 and 2 make CommitData request the player by id first.
    /// </summary>
    public int mType;
    public RankUserPowerValue mRankUserPowerValue;
    private bool isTianxia;
    private bool mIsArena;
    private int mAlchemyID;

    private RankingModel mModel;

    private UIListContent mListContent;

    private ListCollection mCollection;

    private UIButton mBtnClose;

    public UISprite mPlayerIcon;

    private UILabel mLblName;

    private UILabel mLblLv;

    private UILabel mLblRanking;

    private UILabel mLblRankingNum;

    private UILabel mLblPowerNum;

    private UILabel mLblFormation;

    private UILabel mLblFormationInfo;

    private UILabel mLblGuild;

    private UILabel mLblGuildInfo;

    private GameObject Icon;

    private UISprite mSprIcon1;

    private UISprite mSprIcon2;

    private UISprite mSprIcon3;

    private UISprite SprFormation;

    private UILabel mLblProsperity;   //繁荣度标签

    private UILabel mLblProsperityNum; //繁荣度数量

    private UIButton mBtnArena;

    public static void Show(object data,int rankingNum = -1,int num = -1, Transform parent = null,bool IsTianxia = false,bool isArena = false, int alchemyID = 0)
    {
        GameObject obj = AssetManager.LoadAtModule("ArenaPlayerInfoPopup", "Arena");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        ArenaPlayerInfoPopup popup = go.GetComponent<ArenaPlayerInfoPopup>();
        // The popup is added before its fields are set, and Start runs later, so the values set
        // below are in place for the first pass. The DefianterValue path does not assign mType, so
        // drawing it depends on mType being 0.
        PopupManager.AddPopup(go, parent: parent);
        if (data is RankUserPowerValue)
        {
            popup.mRanking = rankingNum;
            popup.mType = 2;
            popup.mRankUserPowerValue = data as RankUserPowerValue;
        }
        if (data is BattleProsperityListValue)
        {
            popup.mRanking = rankingNum;
            popup.mProsperity = num;
            popup.mType = 1;
            popup.mBattleValue = data as BattleProsperityListValue;
        }
        // Only this path passes on the Tianxia, arena and alchemy options; the other two data
        // types ignore them.
        if (data is DefianterValue)
        {
            popup.mValue = data as DefianterValue;
            popup.isTianxia = IsTianxia;
            popup.mIsArena = isArena;
            popup.mAlchemyID = alchemyID;
        }


        popup.InvalidNow();
    }

	// Use this for initialization
	protected override void Start () {
        mModel = ModelManager.GetModel<RankingModel>();
        // This observer is removed again in OnBtnClose.
        mModel.AddObserver("Player_info",PlayerInfo);
        mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.DataProvider = null;
        mListContent.eventHandler = onHeroItem;
        mBtnClose =  UnityHelper.GetButton(transform ,"BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnBtnClose);
        this.mPlayerIcon = UnityHelper.GetSprite(transform, "HeroItemRender/Head/Icon");
        this.mLblName = UnityHelper.GetLabel(transform, "LblName");
        this.mLblLv = UnityHelper.GetLabel(transform, "LblLv");
        this.mLblRanking = UnityHelper.GetLabel(transform, "LblRanking");
        this.mLblRankingNum = UnityHelper.GetLabel(transform, "LblRankingNum");
        this.mLblPowerNum = UnityHelper.GetLabel(transform, "LblPowerNum");
        this.mLblFormation = UnityHelper.GetLabel(transform, "LblFormation");
        this.mLblFormationInfo = UnityHelper.GetLabel(transform, "LblFormationInfo");
        this.mLblGuild = UnityHelper.GetLabel(transform, "LblGuild");

        Icon = UnityHelper.GetObject(transform, "Icon");
        this.mLblGuildInfo = UnityHelper.GetLabel(Icon, "LblGuildInfo");
        mSprIcon1 = UnityHelper.GetSprite(Icon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(Icon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(Icon, "Icon3");
        this.SprFormation = UnityHelper.GetSprite(transform, "SprFormation");
        this.mLblProsperity = UnityHelper.GetLabel(transform, "LblProsperity");
        this.mLblProsperityNum = UnityHelper.GetLabel(transform, "LblProsperityNum");
        this.mBtnArena = UnityHelper.GetButton(transform, "Button");
        UnityHelper.GetLabel(this.mBtnArena, "Label").text = XmlModel.GetLanguage("arena_button_fight");
        // Stays hidden until CommitData sees mIsArena set.
        mBtnArena.gameObject.SetActive(false);
        EventDelegate.Add(this.mBtnArena.onClick, ArenaFight);
        base.Start();
	}

    private void PlayerInfo(object data)
    {
        // Only the first entry of list_vo is used, so the reply must contain at least one entry.
        RankHeroListValue value = data as RankHeroListValue;
        mValue = new DefianterValue();
        // Switching to 0 makes the CommitData below draw the data rather than request it again.
        // Without this, each reply would trigger another request.
        mType = 0;
        mValue.nickname = value.list_vo[0].nickname;
        mValue.level = value.list_vo[0].level;
        mValue.familyname = value.list_vo[0].familyname;
        mValue.power = value.list_vo[0].power;
        mValue.form_id = value.list_vo[0].form_id;
        mValue.order_num = this.mRanking;
        mValue.pic = value.list_vo[0].pic;
        mValue.user_id = value.list_vo[0].user_id;
        mValue.huid = value.list_vo[0].huid;
        mValue.hero_info = new DeheroValue[value.list_vo[0].hero_info.Length];

        for (int i = 0; i < value.list_vo[0].hero_info.Length; i++)
        {
            mValue.hero_info[i] = new DeheroValue();
            mValue.hero_info[i].hero_id = value.list_vo[0].hero_info[i].hero_id;
            mValue.hero_info[i].hero_lv = value.list_vo[0].hero_info[i].hero_lv;
            mValue.hero_info[i].quality = value.list_vo[0].hero_info[i].quality;
            mValue.hero_info[i].star = value.list_vo[0].hero_info[i].star;
        }

        CommitData();
    }

    protected override void CommitData()
    {
        // The reply to this request arrives in PlayerInfo; nothing is drawn on this pass.
        if (mType == 2)
        {
            mModel.RankingPlayerInfo(mRankUserPowerValue.userId);
        }
        if (mType == 1)
        {
            mModel.RankingPlayerInfo(mBattleValue.use_id);
        }
        if (mType == 0)
        {
            this.mPlayerIcon.spriteName = "h" + mValue.pic;
            this.mLblName.text = mValue.nickname;
            this.mLblLv.text = "Lv." + mValue.level;
            this.mLblRanking.text = XmlModel.GetLanguage("arena_ranking");
            this.mLblRankingNum.text = mValue.order_num.ToString();
            this.mLblPowerNum.text = mValue.power.ToString();
            this.mLblFormation.text = XmlModel.GetLanguage("arena_formation");
            // A form_id of 0 means there is no formation: the formation texts are cleared and its
            // sprite is hidden.
            if (mValue.form_id != 0)
            {
                this.mLblFormationInfo.text = (XmlModel.Get("XmlFormation", mValue.form_id) as XmlFormation).name;
                SprFormation.spriteName = mValue.form_id.ToString();
                // Puts the formation caption at the info label's x, minus half its width, minus 5.
                // An info label at x 100 with width 80 puts the caption at 55.
                this.mLblFormation.transform.localPosition =
                    new Vector3(this.mLblFormationInfo.transform.localPosition.x - this.mLblFormationInfo.localSize.x / 2 - 5,
                        mLblFormationInfo.transform.localPosition.y, 1);
            }
            else
            {
                this.mLblFormationInfo.text = string.Empty;
                SprFormation.gameObject.SetActive(false);
                this.mLblFormation.text = string.Empty;
            }
           
            // An empty family name hides only the guild caption.
            if (mValue.familyname.Equals(string.Empty))
            {

                mLblGuild.gameObject.SetActive(false);
            }
            else
            {
                mLblGuild.text = XmlModel.GetLanguage("arena_guild");
                // The badge appears only when huid is not empty. Otherwise the Icon group is
                // hidden, and mLblGuildInfo is hidden with it because it is a child of Icon.
                if(mValue.huid!=null&&!mValue.huid.Equals(string.Empty))
                {
                    CreateIcon(mValue.huid);
                }else
                {
                    Icon.gameObject.SetActive(false);
                }

                mLblGuildInfo.text = mValue.familyname;
            }
            

            mCollection = new ListCollection();

            // Each hero becomes a GeneralsItemValue for the shared head renderer. A null or empty
            // hero_info leaves the list empty.
            if (mValue.hero_info != null && 0 < mValue.hero_info.Length)
            {
                for (int i = 0; i < mValue.hero_info.Length; i++)
                {
                    GeneralsItemValue item = new GeneralsItemValue();

                    item.hero = new HeroValue();
                    item.hero.level = mValue.hero_info[i].hero_lv;
                    item.hero.hero_id = mValue.hero_info[i].hero_id;
                    item.hero.quality_id = mValue.hero_info[i].quality;
                    item.hero.star = mValue.hero_info[i].star;

                    mCollection.Add(item);
                }
            }
            mListContent.DataProvider = mCollection;
            mListContent.InvalidAnimateNow(1);

            if (mProsperity > -1)
            {
                this.mLblProsperity.text = XmlModel.GetLanguage("ranking_prosperity_num");
                this.mLblProsperityNum.text = mProsperity.ToString();
                // The shift is relative to the current position, so it adds up if this branch runs
                // more than once. A label at x 0 moves to -50, and the number then goes to -45.
                this.mLblProsperity.transform.localPosition = new Vector3(this.mLblProsperity.transform.localPosition.x - 50,
                    this.mLblProsperity.transform.localPosition.y,1);
                this.mLblProsperityNum.transform.localPosition = new Vector3(this.mLblProsperity.transform.localPosition.x + 5,
                    this.mLblProsperityNum.transform.localPosition.y,1);
            }

            // Tianxia mode hides the rank and the guild widgets and pins the power label to a
            // fixed position.
            if (isTianxia)
            {
                mLblRanking.gameObject.SetActive(false);
                mLblRankingNum.gameObject.SetActive(false);
                Icon.SetActive(false);
                mLblGuildInfo.gameObject.SetActive(false);
                mLblPowerNum.transform.localPosition = new Vector3(-155,65);
            }

            if (mIsArena)
            {
                mBtnArena.gameObject.SetActive(true);
            }

            // A non-zero alchemy id relabels the fight button. ArenaFight uses the same id to
            // choose which request to send.
            if (mAlchemyID != 0)
            {
                UnityHelper.GetLabel(mBtnArena, "Label").text = XmlModel.GetLanguage("alchemy_medicineRob");
            }
        }
        
        
    }

    public void OnBtnClose()
    {
        AudioManager.PlayCloseSound();
        if (mModel != null)
        {
            mModel.RemoveObserver("Player_info", PlayerInfo);
        }
        PopupManager.RemovePopup(gameObject, true);
    }

    private void CreateIcon(string str)
    {
        Icon.gameObject.SetActive(true);
        // huid must hold at least three comma-separated parts. "4,7,2" sets the sprites to 1_4,
        // 2_7 and 3_2.
        string[] strIcons = str.Split(',');
        mSprIcon1.spriteName = "1_" + strIcons[0];
               mSprIcon2.spriteName = "2_" + strIcons[1];
                mSprIcon3.spriteName ="3_" + strIcons[2];
    }

    private void ArenaFight()
    {
        // An mAlchemyID of 0 challenges the target at its arena rank. Any other value sends an
        // alchemy rob request for that id.
        if (mAlchemyID == 0)
        {
            ModelManager.GetModel<ArenaModel>().RankingFight(mValue.order_num, mValue.user_id);
        }
        else
        {
            ModelManager.GetModel<AlchemyModel>().RequestRobOnes(mAlchemyID, mValue.user_id);
        }
        // Closing through OnBtnClose also removes the Player_info observer.
        OnBtnClose();
    }

    private void onHeroItem(string type, object data)
    {
        if (type == "clickHead")
        {
            GeneralsItemValue item = data as GeneralsItemValue;
            // The name and id are taken in a fixed order: ranking power data first, then
            // prosperity data, then a DefianterValue with a positive user_id. Even after
            // PlayerInfo fills mValue, the first two still take precedence for popups opened from
            // the rankings.
            if(mRankUserPowerValue!=null)
            {
                CheckHeroPopup.Show(item.hero.hero_id, item.hero.level,mRankUserPowerValue.nickname,mRankUserPowerValue.userId);
            }
            else if(mBattleValue!=null)
            {
                CheckHeroPopup.Show(item.hero.hero_id, item.hero.level, mBattleValue.nickname, mBattleValue.use_id);
            }
            else if(mValue != null && mValue.user_id > 0)
            {
                CheckHeroPopup.Show(item.hero.hero_id, item.hero.level, mValue.nickname, mValue.user_id);
            }
        }
    }

}
