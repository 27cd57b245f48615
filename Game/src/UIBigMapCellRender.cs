/*
 * Draws one tile of the big map and turns clicks on it into named events. CommitData sets the
 * ground art from the XmlGroundBuild row keyed by the data's string form, then hides the castle,
 * monster, resource and palace panels. SetBuild then turns on at most one panel, chosen by
 * belong_type, fills it from the matching info record and remembers that record. OnClickCell finds
 * the active panel and raises onTrigger with the remembered record. For a bare tile it instead
 * builds a fresh record from the tile id and the x, y fields. SetBuild depends on CommitData
 * running first, because palaces copy the ground sprite name and the other panels rely on being
 * hidden beforehand.
 */
using System;
using UnityEngine;

public class UIBigMapCellRender : UIItemRenderer
{
    /// <summary>
    /// Grid coordinates of this tile; they are copied into the record built when a bare tile is
    /// clicked.
    /// </summary>
    public int x;
    public int y;

    private UISprite mCell;

    private UISprite mSprite;

    private GameObject mCastleInfo;

    private UISprite mCastleImage;

    private UILabel mNickname;

    private UILabel mLevel;

    private UISprite mInfoBG;

    private UIFamilyEM mFamily;

    private GameObject mProtect;

    private GameObject mFire;

    private GameObject mSmog;

    private UIGrid mTitleGrid;

    /// <summary>
    /// Every UISprite under the title grid, inactive ones included; each is one title slot that
    /// SetBuild fills in order.
    /// </summary>
    private UISprite[] mTitle;

    private GameObject mMonster;

    private UISpriteAnimation mMonsterAnimation;

    private UILabel mMonsterName;

    private GameObject mMonsterChest;

    private UIProgressBar mHPProgress;

    private UILabel mMonsterLevel;

    private GameObject mResource;

    private UISprite mResourceImage;

    private UISprite mResourceFlag;

    private UILabel mResourceLabel;

    private GameObject mPalace;

    private UISprite mPalaceImage;

    private GameObject mWar;

    private GameObject mPeace;

    private UIFamilyEM mPalaceFamily;

    private UISprite mPeaceCircle;

    /// <summary>
    /// Record passed to the last non-null SetBuild call; OnClickCell sends it with each event, and
    /// a bare-tile click replaces it with a new record.
    /// </summary>
    private BigMapInfoListValue mInfoValue;

    protected override void Start()
    {
        // Child lookups run by path before base.Start, so every reference and click handler is in
        // place first; the monster level label sits under the HP bar.
        mCell = UnityHelper.GetSprite(transform, "Cell");

        mSprite = UnityHelper.GetSprite(transform, "Sprite");

        mCastleInfo = UnityHelper.GetObject(transform, "Castle");

        mCastleImage = UnityHelper.GetSprite(mCastleInfo, "Image");

        mNickname = UnityHelper.GetLabel(mCastleInfo, "Name");

        mLevel = UnityHelper.GetLabel(mCastleInfo, "Level/Label");

        mInfoBG = UnityHelper.GetSprite(mCastleInfo, "Background");

        mFamily = UnityHelper.Get<UIFamilyEM>(mCastleInfo, "FamilyEM");

        mProtect = UnityHelper.GetObject(mCastleInfo, "Protect");

        mTitleGrid = UnityHelper.Get<UIGrid>(mCastleInfo, "Grid");

        mTitle = mTitleGrid.GetComponentsInChildren<UISprite>(true);

        mMonster = UnityHelper.GetObject(transform, "Monster");

        mMonsterAnimation = UnityHelper.Get<UISpriteAnimation>(mMonster, "Animation");

        mMonsterName = UnityHelper.GetLabel(mMonster, "lbName");

        mMonsterChest = UnityHelper.GetObject(mMonster, "Chest");

        mHPProgress = UnityHelper.Get<UIProgressBar>(mMonster, "HPProgress");

        mMonsterLevel = UnityHelper.GetLabel(mHPProgress, "Label");

        mResource = UnityHelper.GetObject(transform, "Resource");

        mResourceImage = UnityHelper.GetSprite(mResource, "Image");

        mResourceFlag = UnityHelper.GetSprite(mResource, "Flag");

        mResourceLabel = UnityHelper.GetLabel(mResource, "Level/Label");

        mPalace = UnityHelper.GetObject(transform, "Palace");

        mPalaceImage = UnityHelper.GetSprite(mPalace, "Sprite");

        mWar = UnityHelper.GetObject(mPalace, "War");

        mPeace = UnityHelper.GetObject(mPalace, "Peace");

        mPalaceFamily = UnityHelper.Get<UIFamilyEM>(mPalace, "FamilyEM");

        mPeaceCircle = UnityHelper.GetSprite(mPeace, "Circle");

        // Five widgets share one click handler, and OnClickCell works out what was clicked from
        // which panel is active, not from the sender.
        UIEventListener.Get(mSprite.gameObject).onClick = OnClickCell;

        UIEventListener.Get(mCastleImage.gameObject).onClick = OnClickCell;

        UIEventListener.Get(mResourceImage.gameObject).onClick = OnClickCell;

        UIEventListener.Get(mMonsterAnimation.gameObject).onClick = OnClickCell;

        UIEventListener.Get(mPalaceImage.gameObject).onClick = OnClickCell;

        base.Start();
    }

    protected override void CommitData()
    {
        // The data's string form is the key into the ground table, e.g. data 21 looks up row "21";
        // a missing row leaves the sprites as the previous data set them.
        string idstr = mData.ToString();
        XmlGroundBuild xml = XmlModel.Get<XmlGroundBuild>(idstr);
        if (xml != null)
        {
            // The ground sprite is hidden when id_num is 0 or -1.
            mSprite.gameObject.SetActive(xml.id_num != 0 && xml.id_num != -1);
            mSprite.spriteName = xml.land_photo;
            mSprite.MakePixelPerfect();
            mCell.spriteName = xml.bg;
        }
       
        // All four panels are hidden here, and SetBuild turns back on only the one it needs.
        mCastleInfo.SetActive(false);

        mMonster.SetActive(false);

        mResource.SetActive(false);

        mPalace.SetActive(false);
    }

    private int GetCastleType(BigMapInfoListValue info)
    {
        // Maps town_level to a castle size 1-4 using thresholds 20, 40 and 60, e.g. level 45 gives
        // 3, level 60 gives 4 and anything under 20 gives 1.
        int type = 1;
        if (info.userInfo.town_level >= 60)
        {
            type = 4;
        }
        else if (info.userInfo.town_level >= 40)
        {
            type = 3;
        }
        else if (info.userInfo.town_level >= 20)
        {
            type = 2;
        }
        return type;
    }

    private Vector3 GetCastlePos(int type)
    {
        // Local offset for each castle size; a type outside 1-4 gets the origin, though
        // GetCastleType never returns one.
        if (type == 1)
        {
            return new Vector3(9f, 12f);
        }
        else if (type == 2)
        {
            return new Vector3(9f, 21f);
        }
        else if (type == 3)
        {
            return new Vector3(15f, 24f);
        }
        else if (type == 4)
        {
            return new Vector3(20f, 24f);
        }
        return Vector3.zero;
    }

    public void SetBuild(BigMapInfoListValue info)
    {
        // Null hides every panel and returns before mInfoValue is updated, so a later click falls
        // through to the bare-tile case.
        if (info == null)
        {
            mCastleInfo.SetActive(false);
            mMonster.SetActive(false);
            mResource.SetActive(false);
            mPalace.SetActive(false);
            return;
        }

        // The ground sprite is hidden for any non-null record, including types that show no panel.
        mSprite.gameObject.SetActive(false);

        if (info.belong_type == 1)
        {
            mCastleInfo.SetActive(true);

            int type = GetCastleType(info);
            // The sprite is renamed, resized and repositioned only when the size changes, so
            // repeated refreshes of the same castle skip that work.
            if (mCastleImage.spriteName != "castle_" + type)
            {
                mCastleImage.spriteName = "castle_" + type;
                mCastleImage.MakePixelPerfect();
                mCastleImage.transform.localPosition = GetCastlePos(type);
            }

            mNickname.text = info.userInfo.nickname;

            mLevel.text = info.userInfo.town_level.ToString();

            // The shield shows while protectTime is later than the current TimeHelper ticks.
            mProtect.SetActive(info.userInfo.protectTime > TimeHelper.ticks);

            UserValue user = GlobalModel.GetUser();
            // status feeds BigMapHelper.GetColor for the name and the alliance label; a user with
            // family_id 0 never matches a family, so another player gets 2 even if their familyId
            // is also 0.
            int status = 0;
            if (user.id == info.userInfo.userId)
            {
                //自己
                status = 1;
            }
            else if (user.family_id != 0 && user.family_id == info.userInfo.familyId)
            {
                //同盟
                status = 0;
            }
            else
            {
                //其他玩家
                status = 2;
            }
            mNickname.color = BigMapHelper.GetColor(status);
            // The info background is 24 high for a name only and grows to 48 when the alliance
            // line is shown.
            mInfoBG.height = 24;

            mFamily.gameObject.SetActive(info.userInfo.familyId != 0);
            if (info.userInfo.familyId != 0)
            {
                mInfoBG.height = 48;
                mFamily.SetData(info.userInfo.huid, "[" + info.userInfo.pname + "]");
                mFamily.SetNameColor(BigMapHelper.GetColor(status));
            }

            // Both damage effects are hidden first, so a castle whose durability band changed
            // loses the old effect.
            if (mFire != null)
            {
                mFire.SetActive(false);
            }

            if (mSmog != null)
            {
                mSmog.SetActive(false);
            }

            // Damage band from durability: 30 of 100 gives 0.3 and shows fire, 80 of 100 shows
            // smog, and a full castle shows neither. With a zero maximum the ratio is infinity or
            // NaN, and a non-negative durability then shows neither effect.
            float ratio = info.userInfo.durability / (float)info.userInfo.durability_max;
            if (ratio <= 0.3f)
            {
                // Each effect prefab is instantiated once under the castle panel when first needed
                // and is reused afterwards.
                if (mFire == null)
                {
                    GameObject prefab = AssetManager.Load(AssetURI.GetAnimationPath("BigMap", "Fire"));
                    mFire = NGUITools.AddChild(mCastleInfo, prefab);
                    mFire.transform.localScale = new Vector3(2f, 2f);
                    mFire.transform.localPosition = new Vector3(0f, 70f);
                }
                mFire.SetActive(true);
            }
            else if (ratio < 1f)
            {
                if (mSmog == null)
                {
                    GameObject prefab = AssetManager.Load(AssetURI.GetAnimationPath("BigMap", "Smog"));
                    mSmog = NGUITools.AddChild(mCastleInfo, prefab);
                    mSmog.transform.localScale = new Vector3(2f, 2f);
                    mSmog.transform.localPosition = new Vector3(0, 70f);
                }
                mSmog.SetActive(true);
            }


            mTitleGrid.gameObject.SetActive(false);
            // userTitle is a comma-separated list of XmlTitle ids, with slot i showing id i. For
            // example, "3,7" with four slots fills two and hides two; ids past the slot count are
            // ignored, and an id with no row hides its slot.
            if (!string.IsNullOrEmpty(info.userInfo.userTitle))
            {
                mTitleGrid.gameObject.SetActive(true);
                string[] list = info.userInfo.userTitle.Split(new char[] { ',' });
                for (int i = 0; i < mTitle.Length; i++)
                {
                    mTitle[i].gameObject.SetActive(i < list.Length);
                    if (i < list.Length)
                    {
                        XmlTitle xml = XmlModel.Get<XmlTitle>(list[i]);
                        if (xml == null)
                        {
                            mTitle[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            mTitle[i].spriteName = xml.title_icon;
                        }
                    }
                }
                // Asks the grid to lay out the visible slots again after their active states
                // changed.
                mTitleGrid.repositionNow = true;
            }
        }
        else if (info.belong_type == 2)
        {
            mMonster.SetActive(true);

            // Ordinary monsters show no HP bar; only belong_type 6 turns it on.
            mHPProgress.gameObject.SetActive(false);

            XmlResourcesMonster xml = XmlModel.Get<XmlResourcesMonster>(info.monsterInfo.monsterId);

            string path = AssetURI.GetAnimationPath("BigMap", xml.monster_photo);
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
            // The animation takes the atlas for this monster's photo, and its sprite list is
            // rebuilt only when the current frame count differs from 6; ResetToBeginning restarts
            // it on the first standing frame.
            mMonsterAnimation.GetComponent<UISprite>().atlas = atlas;
            mMonsterAnimation.namePrefix = "fore_stand_";
            if (mMonsterAnimation.frames != 6)
            {
                mMonsterAnimation.RebuildSpriteList();
            }
            mMonsterAnimation.ResetToBeginning();

            mMonsterName.text = xml.enemy_name;

            // The chest shows whenever union_reword is not the empty string.
            mMonsterChest.SetActive(xml.union_reword != string.Empty);
        }
        else if (info.belong_type == 3)
        {
            //红尘，不需要显示
        }
        else if (info.belong_type == 4)
        {
            mResource.SetActive(true);

            XmlResources xml = XmlModel.Get<XmlResources>(info.resourcesInfo.res_id);
            // As with castles, the image is resized and recentred only when the resource art
            // changes.
            if (mResourceImage.spriteName != xml.res_photo)
            {
                mResourceImage.spriteName = xml.res_photo;
                mResourceImage.MakePixelPerfect();
                mResourceImage.transform.localPosition = Vector3.zero;
            }
            mResourceLabel.gameObject.SetActive(true);
            mResourceLabel.text = xml.res_lv.ToString();
            mResourceFlag.gameObject.SetActive(info.resourcesInfo.userId != 0);
            // The flag shows only for an occupied resource and is chosen like the castle name
            // colour: own, same non-zero family, or everyone else.
            if (info.resourcesInfo.userId != 0)
            {
                UserValue user = GlobalModel.GetUser();
                if (info.resourcesInfo.userId == user.id)
                {
                    mResourceFlag.spriteName = "occ_own";
                }
                else if (user.family_id != 0 && info.resourcesInfo.familyId == user.family_id)
                {
                    mResourceFlag.spriteName = "occ_friend";
                }
                else
                {
                    mResourceFlag.spriteName = "occ_enemy";
                }
            }
        }
        else if (info.belong_type == 5)
        {
            mPalace.SetActive(true);

            // Palaces reuse the ground sprite name that CommitData set, so CommitData must run
            // before SetBuild.
            mPalaceImage.spriteName = mSprite.spriteName;
            mPalaceImage.MakePixelPerfect();

            // cityStatus 1 shows the war marker and 2 the peace marker; other values show neither.
            mWar.SetActive(info.wangchengInfo.cityStatus == 1);

            mPeace.SetActive(info.wangchengInfo.cityStatus == 2);
            mPeaceCircle.width = 400;

            // The alliance emblem shows only for a non-zero familyId, at full scale here and at
            // 0.8 for types 7-10.
            if (info.wangchengInfo.familyId != 0)
            {
                mPalaceFamily.transform.localScale = new Vector3(1f, 1f);
                mPalaceFamily.gameObject.SetActive(true);
                mPalaceFamily.SetData(info.wangchengInfo.huid, string.Empty);
            }
            else
            {
                mPalaceFamily.gameObject.SetActive(false);
            }
        }
        else if (info.belong_type == 6)
        {
            mMonster.SetActive(true);

            // Every type 6 entry uses one fixed animation, taking its atlas from a loaded UISprite
            // rather than a UIAtlas; the list is rebuilt unless it already has 4 frames.
            string path = AssetURI.GetAnimationPath("Hero", "pbossh0001");
            UISprite sprite = AssetManager.Load<UISprite>(path);
            mMonsterAnimation.GetComponent<UISprite>().atlas = sprite.atlas;
            mMonsterAnimation.namePrefix = "fore_stand_";
            if (mMonsterAnimation.frames != 4)
            {
                mMonsterAnimation.RebuildSpriteList();
            }
            mMonsterAnimation.ResetToBeginning();

            mMonsterName.text = "[" + info.superMineInfo.pname + "]" + XmlModel.GetLanguage("bigmap_lianmengboss");

            mMonsterChest.SetActive(false);

            mHPProgress.gameObject.SetActive(true);
            // Bar fill is timeStart divided by timeEnd, e.g. 30 and 120 give 0.25.
            mHPProgress.value = info.superMineInfo.selfInfo.timeStart / (float)info.superMineInfo.selfInfo.timeEnd;
            mMonsterLevel.text = "Lv." + info.superMineInfo.mineId;
        }
        else if (info.belong_type >= 7 && info.belong_type <= 10)
        {
            mPalace.SetActive(true);

            mPalaceImage.spriteName = mSprite.spriteName;
            mPalaceImage.MakePixelPerfect();

            mWar.SetActive(info.wangchengInfo.cityStatus == 1);

            // These types also show the peace marker for cityStatus 3 and use a 250-wide circle
            // instead of 400.
            mPeace.SetActive(info.wangchengInfo.cityStatus == 2 || info.wangchengInfo.cityStatus == 3);
            mPeaceCircle.width = 250;

            if (info.wangchengInfo.familyId != 0)
            {
                mPalaceFamily.transform.localScale = new Vector3(0.8f, 0.8f);
                mPalaceFamily.gameObject.SetActive(true);
                mPalaceFamily.SetData(info.wangchengInfo.huid, string.Empty);
            }
            else
            {
                mPalaceFamily.gameObject.SetActive(false);
            }
        }

        // Stored only after a non-null record has been drawn, so that OnClickCell can send it.
        mInfoValue = info;
    }

    private void OnClickCell(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Panels are checked in a fixed order, castle first; the active panel picks the event
        // name, and belong_type 6 separates the boss from other monsters.
        if (mCastleInfo.activeSelf)
        {
            onTrigger("ClickCastle", mInfoValue);
        }
        else if (mMonster.activeSelf)
        {
            if (mInfoValue.belong_type == 6)
            {
                //无冬BOSS
                onTrigger("ClickBOSS", mInfoValue);
            }
            else
            {
                onTrigger("ClickMonster", mInfoValue);
            }
        }
        else if (mResource.activeSelf)
        {
            onTrigger("ClickResource", mInfoValue);
        }
        else if (mPalace.activeSelf)
        {
            onTrigger("ClickPalace", mInfoValue);
        }
        else if (mData.ToString() != "-1" &&
            mData.ToString() != "0" &&
            mData.ToString() != "1" &&
            mData.ToString() != "21")
        {
            // With no panel active, a tile whose id is none of -1, 0, 1 or 21 raises ClickCell
            // with a new record holding the id as land_type and this tile's coordinates; int.Parse
            // throws if the id is not an integer.
            mInfoValue = new BigMapInfoListValue();
            mInfoValue.land_type = int.Parse(mData.ToString());
            mInfoValue.x = x;
            mInfoValue.y = y;
            onTrigger("ClickCell", mInfoValue);
        }
    }

    public void MonsterAttack()
    {
        // Attack and stand only swap the frame prefix and restart the animation; nothing happens
        // while the monster panel is hidden.
        if (mMonster.activeSelf)
        {
            mMonsterAnimation.namePrefix = "fore_attack_";
            mMonsterAnimation.ResetToBeginning();
        }
    }

    public void MonsterStand()
    {
        if (mMonster.activeSelf)
        {
            mMonsterAnimation.namePrefix = "fore_stand_";
            mMonsterAnimation.ResetToBeginning();
        }
    }

    public void PlayFlash()
    {
        // Each call instantiates a new copy of the effect as a child of this tile, scaled 3x and
        // raised 40 units.
        GameObject prefab = AssetManager.Load(AssetURI.GetAnimationPath("BigMap", "Migrate"));
        GameObject go = NGUITools.AddChild(this.gameObject, prefab);
        go.transform.localScale = new Vector3(3f, 3f);
        go.transform.localPosition = new Vector3(0f, 40f);
    }
}
