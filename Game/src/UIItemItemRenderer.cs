/*
 * Renders one item slot. CommitData looks at the runtime type of mData: item values, rune info,
 * reward records, comma-separated id strings, string arrays, culture data or a bare table record.
 * It reduces that data to a table id or record, and SetXmlDesc turns it into icon, border and
 * background sprite names, a count label and a display name. SetVisiable then decides which child
 * widgets show, and a num of -1 means the rune marker is shown instead of a count. CommitData and
 * SetXmlDesc use the widgets that Start looks up by path. Temporary items run a one-second
 * UpdateManager timer that counts mTime down, and clicks and timeouts go out through the inherited
 * eventHandler as "Select" and "TimeOut".
 */
using System;
using UnityEngine;

public class UIItemItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Local offsets for the rune marker, indexed by XmlRunesEquip.runes_position. Indexes 0 and 1
    /// are both the origin, while positions 2 to 6 shift the marker; for example, position 3 puts
    /// it at (6, -7). A runes_position outside 0..6 makes the indexing in SetXmlDesc throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static Vector3[] QulityPosition = new Vector3[7] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(6f, -2f, 0f), new Vector3(6f, -7f, 0f), new Vector3(5f, -11f, 0f), new Vector3(-2f, -8f, 0f), new Vector3(-1f, -5f, 0f) };

    private UISprite mBg;

    private UISprite mIcon;

    private UISprite mIconBg;

    private GameObject mSelect;

    private UILabel mLbNum;

    private UILabel mLbTime;

    private UISprite mRunes;

    private GameObject mStars;

    private GameObject mStar2;

    private GameObject mNew;

    private UILabel mLbFastTime;

    private GameObject mExp;

    /// <summary>
    /// Display name of the last record described, set by the SetXmlDesc branches and
    /// SetKillingBoxByXml and exposed through Name. Clearing the slot does not reset it.
    /// </summary>
    private string mName;

    private UIAnimation mAnimation;

    /// <summary>
    /// Raised at the end of every CommitData, when subscribed, with the icon's sprite name after
    /// all branches have set it.
    /// </summary>
    public DataChangeHandler CompleteIconEvent;

    /// <summary>
    /// Remaining seconds of a temporary item. It is loaded from cancel_bind_time and decremented
    /// once per UpdateTime call.
    /// </summary>
    private int mTime;

    /// <summary>
    /// Star strip that AddStar creates on first need from the RunesStars prefab and then reuses.
    /// CommitData hides it at the start of each commit, so only data with a non-zero star count
    /// shows it again.
    /// </summary>
    private GameObject RunesStar;

    public void SetLbFastTimeNoActive()
    {
        if (null != mLbFastTime)
        {
            mLbFastTime.gameObject.SetActive(false);
        }
    }

    public bool GetExpState
    {
        get
        {
            return mExp.activeInHierarchy;
        }
    }

    /// <summary>
    /// Write-only switch for the highlight effect. True loads the ItemLightEffect prefab on first
    /// use, parents it under this slot, then shows and plays it. False hides and pauses it only if
    /// it was ever created, so setting false first does nothing.
    /// </summary>
    public bool isPlayAnimation
    {
        set
        {

            if (value)
            {
                if (null == mAnimation)
                {
                    GameObject go = AssetManager.LoadAtModule<GameObject>("ItemLightEffect", "Controls");
                    GameObject effect = UnityEngine.Object.Instantiate<GameObject>(go);
                    // The effect is parented first and then given unit scale and zero position, so
                    // it sits at the slot's origin in local space.
                    effect.transform.parent = transform;
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localPosition = Vector3.zero;
                    mAnimation = effect.GetComponent<UIAnimation>();

                }
                mAnimation.gameObject.SetActive(true);
                mAnimation.Play();
            }
            else
            {

                if (null != mAnimation)
                {
                    mAnimation.gameObject.SetActive(false);
                    mAnimation.Pause();

                }
            }
        }
    }

    /// <summary>
    /// Resolves every child widget by path before base.Start and wires the click to OnChooseItem.
    /// The count label's pivot and 26-point font are forced here, which overrides whatever the
    /// prefab set.
    /// </summary>
    protected override void Start()
    {
        mBg = UnityHelper.GetSprite(transform, "Border");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mIconBg = UnityHelper.GetSprite(transform, "IconBg");
        mLbNum = UnityHelper.GetLabel(transform, "lbNum");
        mLbNum.pivot = UIWidget.Pivot.BottomRight;
        mLbNum.fontSize = 26;
        mSelect = UnityHelper.GetObject(transform, "Select");
        mLbTime = UnityHelper.GetLabel(transform, "lbTime");
        mRunes = UnityHelper.GetSprite(transform, "Icon/runes");
        mStars = UnityHelper.GetObject(transform, "Star");
        mStar2 = UnityHelper.GetObject(transform, "Star/star2");
        mNew = UnityHelper.GetObject(transform, "lbNew");
        mLbFastTime = UnityHelper.GetLabel(transform, "lbFastTime");
        mExp = UnityHelper.GetObject(transform, "Exp");
        UIEventListener.Get(gameObject).onClick = OnChooseItem;
        base.Start();
    }

    /// <summary>
    /// Unregisters the countdown so UpdateManager stops calling UpdateTime on a destroyed renderer.
    /// </summary>
    protected virtual void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    /// <summary>
    /// Resets per-commit state first (icon rotation, countdown timer, star strip) so nothing from
    /// the previous data carries over, then dispatches on the runtime type of mData.
    /// </summary>
    protected override void CommitData()
    {
        mIcon.transform.localEulerAngles = Vector3.zero;
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);

        if (RunesStar != null)
        {
            RunesStar.gameObject.SetActive(false);
        }

        if (mData == null)
        {
            Clear();
        }
        else if (mData is ItemValue)
        {
            ItemValue data = mData as ItemValue;
            // An item_id of zero or below is treated as an empty slot and clears everything.
            if (data.item_id > 0)
            {
                SetXmlDesc(data.item_id, data.num);
                mSelect.SetActive(data.isSelect);
                mLbTime.gameObject.SetActive(data.isTemp);

                // The time label is drawn once right away, and the one-second timer is registered
                // only while time remains. Removing the handler before adding it keeps a single
                // registration.
                if (data.isTemp)
                {
                    mTime = data.cancel_bind_time;
                    UpdateTime();
                    if (mTime > 0)
                    {
                        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1f);
                    }
                }
                if (data.isNew && mNew != null)
                {
                    mNew.SetActive(true);
                }
                else if (mNew != null)
                {
                    mNew.SetActive(false);
                }
            }
            else
            {
                Clear();
            }
        }
        else if (mData is StoneFuInfoVOListValue)
        {
            StoneFuInfoVOListValue data = mData as StoneFuInfoVOListValue;
            SetXmlDesc(XmlModel.Get<XmlRunesEquip>(data.itemid));

            //设置符文等级颜色
            Color color = new Color(245 / 255.0f, 32 / 255.0f, 32 / 255.0f);
            // The level picks the rune marker tint in bands of three: below 3, 3 to 5, 6 to 8, 9
            // to 11, 12 to 14, and 15 or above. For example, level 7 falls in the third band.
            if (data.level < 3)
            {
                color = new Color(240 / 255.0f, 234 / 255.0f, 234 / 255.0f);
            }
            else if (data.level < 6)
            {
                color = new Color(47 / 255.0f, 221 / 255.0f, 39 / 255.0f);
            }
            else if (data.level < 9)
            {
                color = new Color(26 / 255.0f, 187 / 255.0f, 202 / 255.0f);
            }
            else if (data.level < 12)
            {
                color = new Color(202 / 255.0f, 26 / 255.0f, 197 / 255.0f);
            }
            else if (data.level < 15)
            {
                color = new Color(245 / 255.0f, 170 / 255.0f, 36 / 255.0f);
            }
            else
            {
                color = new Color(245 / 255.0f, 32 / 255.0f, 32 / 255.0f);
            }
            mRunes.color = color;

            mSelect.SetActive(data.isSelect);
            // Replaces the table star count that SetXmlDesc applied with this rune's own star
            // value. A value of zero keeps the table's stars, because AddStar returns early on
            // zero.
            AddStar(data.star);
            // The rune path of SetXmlDesc hid the count label by passing -1, so it is re-enabled
            // here to show the level as text such as "+ 7".
            mLbNum.text = "+ " + data.level;
            mLbNum.gameObject.SetActive(true);
        }
        else if (mData is CommonRewardValue)
        {
            CommonRewardValue data = mData as CommonRewardValue;

            // The bid chooses the table: 21 for runes, 26 for hoard rewards, 31 for train entries
            // and 32 for boxes. For bids 7 and 35 the id field is used; for any other bid the bid
            // itself is the id, and SetXmlDesc routes it by range.
            if (data.bid == 21)
            {
                SetXmlDesc(XmlModel.Get<XmlRunesEquip>(data.id), data.num);
            }
            else if (data.bid == 26)
            {
                SetXmlDesc(XmlModel.Get<XmlHoardReward>(data.id), data.num);

            }
            else if (data.bid == 31)
            {
                SetXmlDesc(XmlModel.Get<XmlSTrain>(data.id), data.num);

            }
            else if (data.bid == 32)//公会杀戮战场-宝箱
            {

                // SetKillingBoxByXml does not pass through SetXmlDesc, which normally hides this
                // label, so it is hidden here instead.
                if (mLbFastTime != null)
                {
                    mLbFastTime.gameObject.SetActive(false);

                }
                // Ids below 41000001 are read as XmlGuildBox records and higher ones as
                // XmlBigBoxOpen, which matches the id ranges SetXmlDesc uses.
                if (data.id < 41000001)
                {
                    SetKillingBoxByXml(XmlModel.Get<XmlGuildBox>(data.id), data.num);
                }
                else
                {
                    SetKillingBoxByXml(XmlModel.Get<XmlBigBoxOpen>(data.id), data.num);
                }


            }
            else
            {
                SetXmlDesc(data.bid == 7 || data.bid == 21 || data.bid == 35 ? data.id : data.bid, data.num);
            }
        }
        else if (mData is AwardListObtainedValue)
        {
            AwardListObtainedValue data = mData as AwardListObtainedValue;

            // Works like the CommonRewardValue fallback, except that only bids 7 and 21 carry the
            // real id in data.id.
            SetXmlDesc(data.bid == 7 || data.bid == 21 ? data.id : data.bid, data.num);
        }
        else if (mData is string)
        {
            // The string form is "type,id,count". When the type is 7, 21, 26, 35 or 32 the second
            // field is the id; otherwise the first field is. For example, "21,37010005,2"
            // describes id 37010005 with count 2. A single non-empty field is an id with count 1,
            // any other length leaves the slot as it was, and a non-numeric field makes int.Parse
            // throw.
            string[] idstring = mData.ToString().Split(',');

            if (idstring.Length == 3)
            {
                SetXmlDesc(idstring[0] == "7" || idstring[0] == "21" || idstring[0] == "26" || idstring[0] == "35" || idstring[0] == "32" ? int.Parse(idstring[1]) : int.Parse(idstring[0]), int.Parse(idstring[2]));
            }
            else if (idstring.Length == 1 && idstring[0] != string.Empty)
            {
                SetXmlDesc(int.Parse(idstring[0]), 1);
            }
        }
        else if (mData is string[])
        {
            // Parses like the string case but without type 32. Afterwards SetVisiable(false, 0)
            // sets the item_slot border and hides the background, count, stars and rune marker,
            // and only the icon is turned back on.
            string[] idstring = mData as string[];

            if (idstring.Length == 3)
            {
                SetXmlDesc(idstring[0] == "7" || idstring[0] == "21" || idstring[0] == "26" || idstring[0] == "35" ? int.Parse(idstring[1]) : int.Parse(idstring[0]), int.Parse(idstring[2]));
            }

            else if (idstring.Length == 1 && idstring[0] != string.Empty)
            {
                SetXmlDesc(int.Parse(idstring[0]), 1);
            }
            SetVisiable(false, 0);
            mIcon.gameObject.SetActive(true);
        }
        else if (mData is GeneralsCultureData)
        {
            // Passes the default count of 1, so the count label stays hidden because it needs num
            // > 1.
            GeneralsCultureData data = mData as GeneralsCultureData;
            SetXmlDesc(data.itemId);
        }
        else
        {
            // Any other object goes to SetXmlDesc as it is. Only ints and known table records
            // display anything; everything else hides the slot.
            SetXmlDesc(mData);
        }
        if (CompleteIconEvent != null)
        {
            CompleteIconEvent(mIcon.spriteName);
        }
    }

    /// <summary>
    /// Empties the slot. SetXmlDesc(0, 0) takes the id-at-or-below-zero path, which hides the icon
    /// and count and sets the item_slot border. The markers and countdown are then switched off.
    /// </summary>
    private void Clear()
    {
        SetXmlDesc(0, 0);
        if (mNew != null)
        {
            mNew.SetActive(false);
        }
        mSelect.SetActive(false);
        if (mExp != null)
        {
            mExp.SetActive(false);
        }
        mLbTime.gameObject.SetActive(false);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    /// <summary>
    /// An int id is resolved to a table record by range, and the method calls itself with that
    /// record. Each record sets the icon, the "item_" and "bg_" sprites from its quality, and
    /// mName. The fast-time label is hidden on every call and only the XmlEquip path shows it
    /// again. A lookup that returns null matches no type and ends in the final hiding branch.
    /// </summary>
    private void SetXmlDesc(object data, int num = 1)
    {
        mIcon.flip = UIBasicSprite.Flip.Nothing;

        if (mLbFastTime != null)
        {
            mLbFastTime.gameObject.SetActive(false);

        }

        if (data is int)
        {
            int id = (int)data;
            // Ranges are tested from the top down. Above 42000000 is XmlHeroPiece, above 41000000
            // XmlBigBoxOpen, above 40000000 XmlGuildBox, above 37010000 XmlRunesEquip, from
            // 28000001 XmlHoardReward, and any other positive id XmlEquip. For example, 41000005
            // fails the first test and lands on XmlBigBoxOpen.
            if (id > 42000000)
            {
                SetXmlDesc(XmlModel.Get<XmlHeroPiece>(id), num);
            }
            else if (id > 41000000)//精英BOSS宝箱
            {
                SetXmlDesc(XmlModel.Get<XmlBigBoxOpen>(id), num);

            }

            else if (id > 40000000)//公会杀戮战场-宝箱
            {
                SetXmlDesc(XmlModel.Get<XmlGuildBox>(id), num);

            }
            else if (id > 37010000)
            {
                SetXmlDesc(XmlModel.Get<XmlRunesEquip>(id), num);
            }
            else if (id >= 28000001)
            {
                SetXmlDesc(XmlModel.Get<XmlHoardReward>(id), num);

            }
            else if (id > 12010000)
            {
                SetXmlDesc(XmlModel.Get<XmlEquip>(id), num);
            }
            else if (id > 0)
            {
                SetXmlDesc(XmlModel.Get<XmlEquip>(id), num);
            }
            else
            {
                SetVisiable(false, 0);
            }
        }
        else if (data is XmlGuildBox || data is XmlBigBoxOpen)
        {
            SetKillingBoxByXml(data, num);

        }
        else if (data is XmlHeroPiece)
        {
            XmlHeroPiece xmlHeroPiece = data as XmlHeroPiece;
            SetVisiable(true, num);
            mLbNum.text = num.ToString();
            mIcon.spriteName = xmlHeroPiece.photo;
            mBg.spriteName = "item_" + xmlHeroPiece.quality;
            mIconBg.spriteName = "bg_" + xmlHeroPiece.quality;
            mName = xmlHeroPiece.name;


        }
        else if (data is XmlHoardReward)
        {

            XmlHoardReward xmlHeroPiece = data as XmlHoardReward;

            SetVisiable(true, num);
            mIcon.spriteName = xmlHeroPiece.hoard_id.ToString();
            mLbNum.text = num.ToString();
            mBg.spriteName = "item_" + xmlHeroPiece.quality_id;
            mIconBg.spriteName = "bg_" + xmlHeroPiece.quality_id;
            mName = xmlHeroPiece.hoard_name;
        }
        else if (data is XmlRunesEquip)
        {
            // Passing -1 makes SetVisiable hide the count and show the rune marker. The marker
            // then takes the suit id as its sprite name and a fixed tint.
            XmlRunesEquip xmlRunesEquip = data as XmlRunesEquip;
            SetVisiable(true, -1);
            AddStar(xmlRunesEquip.runes_star);
            mRunes.spriteName = xmlRunesEquip.belong_suit.ToString();

            Color color = new Color(245 / 255.0f, 32 / 255.0f, 32 / 255.0f);
            color = new Color(240 / 255.0f, 234 / 255.0f, 234 / 255.0f);
            mRunes.color = color;


            //为了修改武将头像跳转 武将的icon显示的是装备的位置
            mIcon.spriteName = XmlModel.Get<XmlEquip>(21).item_icon;
            // The icon starts from XmlEquip 21's icon. The position then picks a suffix and flip:
            // 1 is flipped, 2 adds "_2", 3 adds "_2" flipped, 4 is plain, 5 adds "_5" and 6 adds
            // "_5" flipped. Any other value leaves the icon unflipped.
            switch (xmlRunesEquip.runes_position)
            {
                case 1://第一步
                    mIcon.flip = UIBasicSprite.Flip.Vertically;
                    mIcon.spriteName = mIcon.spriteName;
                    break;

                case 2://第二步
                    mIcon.flip = UIBasicSprite.Flip.Nothing;
                    mIcon.spriteName = mIcon.spriteName + "_2";
                    break;

                case 3://第三步
                    mIcon.flip = UIBasicSprite.Flip.Vertically;
                    mIcon.spriteName = mIcon.spriteName + "_2";
                    break;

                case 4://第四步
                    mIcon.flip = UIBasicSprite.Flip.Nothing;
                    break;

                case 5://第五步
                    mIcon.flip = UIBasicSprite.Flip.Nothing;
                    mIcon.spriteName = mIcon.spriteName + "_5";
                    break;

                case 6://第六步
                    mIcon.flip = UIBasicSprite.Flip.Vertically;
                    mIcon.spriteName = mIcon.spriteName + "_5";
                    break;

            }
            mRunes.transform.localPosition = QulityPosition[xmlRunesEquip.runes_position];

            mBg.spriteName = "item_" + xmlRunesEquip.quality_id;
            mIconBg.spriteName = "bg_" + xmlRunesEquip.quality_id;
            mName = xmlRunesEquip.item_name;
        }
        else if (data is XmlEquip)
        {
            XmlEquip xmlEquip = data as XmlEquip;
            // star_num drives the star objects through SetVisiable.
            SetVisiable(true, num, xmlEquip.star_num);
            mLbNum.text = num.ToString();
            // Item 16 shows the current user's avatar sprite, "h" plus avatarID, instead of the
            // table icon, and turns on the Exp marker.
            mIcon.spriteName = xmlEquip.item_id != 16 ? xmlEquip.item_icon : "h" + GlobalModel.GetUser().avatarID;
            if (mExp != null)
            {
                mExp.SetActive(xmlEquip.item_id == 16);
            }
            mBg.spriteName = "item_" + xmlEquip.quality_id;
            mIconBg.spriteName = "bg_" + xmlEquip.quality_id;

            // Bag type 5 shows FastEffect as formatted time, but only when it is non-zero.
            if (xmlEquip.bag_type == 5 && mLbFastTime != null)
            {

                if (xmlEquip.FastEffect != 0)
                {
                    mLbFastTime.gameObject.SetActive(true);
                    mLbFastTime.text = TimeValue.FormatSimpleTime(xmlEquip.FastEffect);
                }
            }
            else if (xmlEquip.bag_type == 6 && mLbFastTime != null)
            {

                // The chest id is the second underscore-separated field of contains_content. Fewer
                // than two fields makes the indexing throw.
                XmlOpenChest xmlOpenChest = XmlModel.Get<XmlOpenChest>(xmlEquip.contains_content.Split('_')[1]);
                if (xmlOpenChest != null)
                {
                    mLbFastTime.gameObject.SetActive(true);

                    int XmlTime = int.Parse(xmlOpenChest.content.Split('_')[2]);

                    // The third underscore field of the chest content is shown in thousands once
                    // it reaches 1000, using integer division. For example, 2500 shows as "2K" and
                    // 999 stays "999".
                    mLbFastTime.text = XmlTime < 1000 ? XmlTime.ToString() : XmlTime / 1000 + "K";

                }
            }


            mName = xmlEquip.item_name;
        }
        else if (data is XmlSTrain)
        {
            XmlSTrain xmlHeroPiece = data as XmlSTrain;
            SetVisiable(true, num);
            mLbNum.text = num.ToString();
            mIcon.spriteName = xmlHeroPiece.photo;
            mBg.spriteName = "item_" + xmlHeroPiece.quality_id;
            mIconBg.spriteName = "bg_" + xmlHeroPiece.quality_id;
            mName = xmlHeroPiece.name;
        }
        else
        {
            SetVisiable(false, 0);
        }
    }

    /// <summary>
    /// Reports the click as "Select" with the current data. Nothing happens when no handler is set.
    /// </summary>
    private void OnChooseItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("Select", mData);
        }
    }

    /// <summary>
    /// num doubles as a mode: the count label shows only for num &gt; 1, and num == -1 shows the
    /// rune marker. A star value of 1 shows the star group, and 2 or more also shows star2. Hiding
    /// resets the border to item_slot, while showing leaves the border for the caller to set.
    /// </summary>
    private void SetVisiable(bool visable, int num = 0, int star = 0)
    {
        mIcon.gameObject.SetActive(visable);
        mIconBg.gameObject.SetActive(visable);

        if (!visable)
        {
            mBg.spriteName = "item_slot";
        }
        mLbNum.gameObject.SetActive(num > 1);

        if (mStars != null)
        {
            mStars.SetActive(star > 0);
        }
        if (mStar2 != null)
        {
            mStar2.SetActive(star > 1);
        }
        if (mRunes != null)
        {
            mRunes.gameObject.SetActive(num == -1);
        }


    }

    /// <summary>
    /// Runs once straight from CommitData and then every second. It formats mTime as hh:mm:ss; for
    /// example, 3725 gives 01:02:05. At zero or below it stops the timer, shows 00:00:00 and raises
    /// "TimeOut", so an item that is already expired raises it during CommitData.
    /// </summary>
    private void UpdateTime()
    {
        if (mTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            mLbTime.text = "00:00:00";

            if (eventHandler != null)
            {
                eventHandler("TimeOut", mData);
            }
        }
        else
        {
            mLbTime.text = string.Format("{0:00}:{1:00}:{2:00}", mTime / 3600, mTime % 3600 / 60, mTime % 3600 % 60);
        }
        mTime--;
    }

    /// <summary>
    /// A star count of zero leaves the strip as it is. On first use the prefab is scaled by
    /// mIconBg.width / 100 and raised 30 units at that scale; for example, a width of 120 gives
    /// scale 1.2 and y 36. That size is fixed at creation, and later calls only reactivate the
    /// strip before pushing the count to UIRunesStar and redrawing.
    /// </summary>
    private void AddStar(int StarNum)
    {
        if (StarNum == 0)
        {
            return;
        }

        if (RunesStar == null)
        {
            GameObject go = AssetManager.LoadAtModule("RunesStars", "Controls");
            RunesStar = UnityEngine.Object.Instantiate<GameObject>(go);
            RunesStar.transform.parent = transform;
            RunesStar.transform.localScale = new Vector3(mIconBg.width / 100f, mIconBg.width / 100f, 1f);
            RunesStar.transform.localPosition = new Vector3(0f, 30f * (mIconBg.width / 100f), 0f);
        }
        else
        {
            RunesStar.gameObject.SetActive(true);
        }

        UIRunesStar mStarTemp = RunesStar.GetComponent<UIRunesStar>();
        mStarTemp.mStarNum = StarNum;
        mStarTemp.InvalidNow();

    }

    /// <summary>
    /// Shows progress as "cur/need", or only the current count when needNum is 0 or less; for
    /// example, 3 and 10 give "3/10". It sets neither the border nor visibility.
    /// </summary>
    private void SetHeroPiece(HeroPieceValue data)
    {
        if (data != null)
        {
            XmlHeroPiece xmlHeroPiece = XmlModel.Get<XmlHeroPiece>(data.item_id);
            mIconBg.spriteName = "bg_" + xmlHeroPiece.quality;
            mIcon.spriteName = xmlHeroPiece.photo;
            mLbNum.text = data.needNum <= 0 ? data.curNum.ToString() : data.curNum + "/" + data.needNum;
        }
    }

    private void SetHeroPieceByXml(XmlHeroPiece xml, int num)
    {
        if (xml != null)
        {
            mIconBg.spriteName = "bg_" + xml.quality;
            mIcon.spriteName = xml.photo.ToString();
            mLbNum.text = num.ToString();
        }
    }

    /// <summary>
    /// Uses the fixed "bigBox" icon together with the record's bquality_id sprites. A null record
    /// changes nothing.
    /// </summary>
    private void SetBigBoxByXml(XmlBigBoxOpen xml, int num)
    {
        if (xml != null)
        {
            mIcon.spriteName = "bigBox";
            mBg.spriteName = "item_" + xml.bquality_id;
            mIconBg.spriteName = "bg_" + xml.bquality_id;
            mLbNum.text = num.ToString();
        }
    }

    /// <summary>
    /// 设置杀戮宝箱的XML
    /// 设置BOSS宝箱的XML
    /// </summary>
    private void SetKillingBoxByXml(object xml, int num)
    {
        // A null record leaves the slot as it was instead of hiding it. The count text is always
        // written, but SetVisiable shows the label only for counts above 1.
        if (xml != null)
        {
            SetVisiable(true, num);
            if (xml is XmlGuildBox)
            {
                mIcon.spriteName = (xml as XmlGuildBox).box_icon.ToString();

                mBg.spriteName = "item_" + (xml as XmlGuildBox).quality_id;
                mIconBg.spriteName = "bg_" + (xml as XmlGuildBox).quality_id;
                mName = (xml as XmlGuildBox).box_name;
            }
            else if (xml is XmlBigBoxOpen)
            {
                mIcon.spriteName = (xml as XmlBigBoxOpen).icon;
                mBg.spriteName = "item_" + (xml as XmlBigBoxOpen).bquality_id;
                mIconBg.spriteName = "bg_" + (xml as XmlBigBoxOpen).bquality_id;
                mName = (xml as XmlBigBoxOpen).box_name;
            }
            mLbNum.text = num.ToString();


        }
    }


    /// <summary>
    /// Settable, but the next commit that reaches a record overwrites it.
    /// </summary>
    public string Name
    {
        get
        {
            return mName;
        }
        set
        {
            mName = value;
        }
    }

    /// <summary>
    /// Replacing the label redirects every later count write to the new widget.
    /// </summary>
    public UILabel LbNum
    {
        get
        {
            return mLbNum;
        }
        set
        {
            mLbNum = value;
        }
    }
}
