/*
 * Holds tavern state and exchanges messages with the server for recruiting, the recharge count and
 * tavern challenges. The constructor registers a reply type and a callback for five commands in
 * group 2. Each public request method pushes a message, and the matching callback checks the
 * ActionResult and reports to observers under a string key. The recharge count from the server
 * drives IsAddIcon, which looks for the first unowned god hero whose recharge_num the count has
 * reached. It also drives CheckHeroTip, which picks hero ids from the gem and gold tip tables that
 * the player does not own yet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TavernModel : Model
{
    public bool isHasRecuit = true;
    public SocketManager mSocketManager;
    /// <summary>
    /// 水晶
    /// </summary>
    public CrystalValue mCrystalValue;

    /// <summary>
    /// 是否检查远征引导
    /// 开启状态
    /// </summary>
    public bool isNeedCheckExpedition = true;

    /// <summary>
    /// 是否开启
    /// </summary>
    public bool isExpeditionOpen;
    /// <summary>
    /// 默认兵种
    /// </summary>
    public int DefaultPiece;
    /// <summary>
    /// 武将远征的武将ID
    /// </summary>
    private int mExpeditionHeroID;

    //充值次数
    public int mChargeNumber = -1;
    /// <summary>
    /// Once mIsOpenGame is set, this decides whether a new recharge count opens the charge view or
    /// goes to IsAddIcon.
    /// </summary>
    public bool mIsOpenChargeView = false;
    public int mHeroStartNumber = -1;
    /// <summary>
    /// Stays false until CheckGodHeroIcon runs; until then GetChargeNumberInfo stores the count but
    /// skips the follow-up steps.
    /// </summary>
    private bool mIsOpenGame = false;
    private bool isHasTounchGodHero = false;
    /// <summary>
    /// Rebuilt on each IsAddIcon call: owned heroes whose table row has if_godhero 1, keyed by
    /// hero_id.
    /// </summary>
    private Dictionary<int, HeroValue> mPlayerHasHeroList;
    private GameObject mIcon;

    public bool isShowHeroIcon = false;
    public int levelLimitMax = 0;
    /// <summary>
    /// Ordered keys of mHeroTeamList. RemoveHeroShowIcon removes a key from both collections
    /// together, and mHeroTeamNumber is kept as an index into this list.
    /// </summary>
    public List<int> mHeroTeamKeyList;
    /// <summary>
    /// Each value holds strings split on '_' whose second part is compared against a hero id.
    /// </summary>
    public Dictionary<int, List<string>> mHeroTeamList; 
    public int mHeroIconNumber;
    public int mHeroTeamNumber;
    public bool isHeroTip = false;
    public bool isShowTip = false;
    public List<int> listTipId;

    /// <summary>
    /// Each command is registered twice with the same group and command numbers: once with the type
    /// its reply data is read as, and once with the callback that receives that reply.
    /// </summary>
    public TavernModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterProtocol(2, 11, typeof(ResultConscribeValue));
        mSocketManager.RegisterCallback(2, 11, new SocketCallback(GetSummonViewInfo), true);
        mSocketManager.RegisterProtocol(2, 25, typeof(ActionResult));
        mSocketManager.RegisterCallback(2, 25, GetChargeNumberInfo, true);
        mSocketManager.RegisterProtocol(2, 30, typeof(TavernChallengeHeroListValue));
        mSocketManager.RegisterCallback(2, 30, GetChallengeHeroCallback, true);
        mSocketManager.RegisterProtocol(2, 31, typeof(TavernChallengeFightValue));
        mSocketManager.RegisterCallback(2, 31, ChallengeFightCallback, true);
        mSocketManager.RegisterProtocol(2, 32, typeof(TavernChallengeSweepListValue));
        mSocketManager.RegisterCallback(2, 32, ChallengeSweepCallback, true);
    }

    /// <summary>
    /// is_god defaults to 0; both values go out as fields of one request object for command 11.
    /// </summary>
    public void OpenSummonView(int id,int is_god=0)
    {
        ASObject hero_id = new ASObject();
        hero_id["hero_id"] = id;
        hero_id["is_god"] = is_god;
        mSocketManager.PushMessage(2, 11, hero_id);
    }
    private void GetSummonViewInfo(ASObject response, ASObject request)
    {
        ResultConscribeValue recruitValue = response["data"] as ResultConscribeValue;
        // On success, observers get the full result under "HeroController" and the global model
        // re-checks recruits; on failure, they get null under "HeroControllerFailed".
        if (ActionResult.Check(recruitValue.actionResult))
        {
            NotifyAnObserver("HeroController", recruitValue);
            GlobalModel.GetInstance().CheckHeroRecruit();
        }
        else
        {
            NotifyAnObserver("HeroControllerFailed", null);
        }
    }

    public void GetChargeNumber()
    {
        mSocketManager.PushMessage(2, 25, null);
    }
    /// <summary>
    /// The count is read from the result's gold field and stored in mChargeNumber, replacing its
    /// starting value of -1.
    /// </summary>
    private void GetChargeNumberInfo(ASObject response, ASObject request)
    {
        ActionResult recataValue = response["data"] as ActionResult;
        if (ActionResult.Check(recataValue))
        {
            mChargeNumber = recataValue.gold;
            NotifyAnObserver("check_status", recataValue.gold);
            GodHeroCityPopup.Show(false);
            // Before CheckGodHeroIcon has run, the count is stored and announced, but neither the
            // charge view nor the icon check follows.
            if (!mIsOpenGame)
            {
                return;
            }
            if (mIsOpenChargeView)
            {
                NotifyAnObserver("open_charge_view", recataValue.gold);
            }
            else
            {
                IsAddIcon(recataValue.gold);
            }
        }
    }

    public void DoGetChallengeHero()
    {
        mSocketManager.PushMessage(2, 30, null);
    }
    private void GetChallengeHeroCallback(ASObject response, ASObject request)
    {
        TavernChallengeHeroListValue value = response["data"] as TavernChallengeHeroListValue;
        if (ActionResult.Check(value.actionResult))
        {
            NotifyAnObserver("OpenChallenge", value.listvo);
        }
    }
    public void DoChallengeFight(int id, int num, string hero, string army)
    {
        ASObject hero_id = new ASObject();
        hero_id["id"] = id;
        hero_id["num"] = num;
        hero_id["hero"] = hero;
        hero_id["army"] = army;
        mSocketManager.PushMessage(2, 31, hero_id);
    }
    /// <summary>
    /// The reply is paired with the id from the original request, so observers receive both in one
    /// object.
    /// </summary>
    private void ChallengeFightCallback(ASObject response, ASObject request)
    {
        TavernChallengeFightValue value = response["data"] as TavernChallengeFightValue;
        if (ActionResult.Check(value.actionResult))
        {
            ASObject ob = new ASObject();
            ob["data"] = value.listvo;
            ob["id"] = request["id"];
            NotifyAnObserver("ChallengeSucceed", ob);
        }
    }

    public void DoChallengeSweep(int id, int num)
    {
        ASObject hero_id = new ASObject();
        hero_id["id"] = id;
        hero_id["num"] = num;
        mSocketManager.PushMessage(2, 32, hero_id);
    }
    /// <summary>
    /// Also echoes num from the request. A failed sweep is reported with null under its own key,
    /// while the fight callback above reports only success.
    /// </summary>
    private void ChallengeSweepCallback(ASObject response, ASObject request)
    {
        TavernChallengeSweepListValue value = response["data"] as TavernChallengeSweepListValue;
        if (ActionResult.Check(value.actionResult))
        {
            ASObject ob = new ASObject();
            ob["data"] = value.listvo;
            ob["id"] = request["id"];
            ob["num"] = request["num"];
            NotifyAnObserver("ChallengeSweepSucceed", ob);
        }
        else
        {
            NotifyAnObserver("ChallengeSweepFailed", null);
        }
    }

    public bool IsGodHeroTipAction
    {
        get
        {
            return isHasTounchGodHero;
        }
    }


    /// <summary>
    /// Sets mIsOpenGame, which lets later recharge-count replies reach IsAddIcon, then checks at
    /// once with the stored count, which is still -1 if no reply has arrived.
    /// </summary>
    public void CheckGodHeroIcon()
    {
        if (!mIsOpenGame)
        {
            mIsOpenGame = true;
        }
        IsAddIcon(mChargeNumber);
    }

    /// <summary>
    /// Overwrites the stored count locally and re-runs the check without sending a request.
    /// </summary>
    public void ChangeRecruitNumber(int num)
    {
        mChargeNumber = num;
        IsAddIcon(mChargeNumber);
    }

    private void IsAddIcon(int recruitNumber)
    {
        // Dictionary.Add throws if Heros holds the same hero_id twice.
        mPlayerHasHeroList = new Dictionary<int, HeroValue>();
        int count = 0;
        foreach (HeroValue item in ModelManager.GetModel<GlobalModel>().Heros)
        {
            XmlHero xmlHero = XmlModel.Get("XmlHero", item.hero_id) as XmlHero;
            if (xmlHero.if_godhero != 1)
            {
                continue;
            }
            count++;
            mPlayerHasHeroList.Add(item.hero_id, item);
        }
        ArrayList xmlHeroList = XmlModel.GetAll("XmlHero");
        // Table order decides which god hero is chosen: the first unowned one whose recharge_num
        // is at or below the count, after which the loop stops, so at most one is passed on. With
        // a count of 3 and unowned rows needing 5 and then 2, the second row is chosen.
        foreach (XmlHero item in xmlHeroList)
        {
            if (item.if_godhero == 1)
            {
                if (!mPlayerHasHeroList.ContainsKey(item.id))
                {
                    if (item.recharge_num <= recruitNumber)
                    {
                        AddTavernGodHeroButtonToTavernChargeHeroView(item);
                        break;
                    }
                }
            }
        }

        // Tests the stored count rather than the argument; the two are equal for every caller
        // here. A value of -1 means no count has arrived yet, so the tip check waits for one.
        if (mChargeNumber > -1)
        {
            CheckHeroTip();
        }
    }

    /// <summary>
    /// Builds a god-hero icon under parent at (-60, 130), wires clicks on its HeroItemRender child
    /// and picks the frame texture from the star count: 4 gives panel3, 5 gives panel1, and
    /// anything else panel4.
    /// </summary>
    private GameObject CreateIcon(XmlHero item, Transform parent, string name, UIEventListener.VoidDelegate onClick)
    {
        GameObject prefab = AssetManager.LoadAtModule("TavernGodHeroIcon", "Tavern");
        GameObject icon = GameObject.Instantiate(prefab) as GameObject;
        icon.transform.parent = parent;
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = new Vector3(-60, 130);
        icon.name = name;

        GameObject heroItem = icon.transform.Find("HeroItemRender").gameObject;
        UIEventListener.Get(heroItem).onClick = onClick;
        UIHeroItemRenderer model = heroItem.GetComponent<UIHeroItemRenderer>();
        model.Data = item;
        UITexture sprite = UnityHelper.Get<UITexture>(icon, "Sprite");
        string resourcesName = "panel4";
        if (item.star == 4)
        {
            resourcesName = "panel3";
        }
        else if (item.star == 5)
        {
            resourcesName = "panel1";
        }
        sprite.mainTexture = AssetManager.LoadTexture(AssetURI.GetSpritePath("Image", resourcesName));
        return icon;
    }


    private void AddTavernGodHeroButtonToTavernChargeHeroView(XmlHero item)
    {
    }

    /// <summary>
    /// Clears the stored icon and the flag exposed through IsGodHeroTipAction.
    /// </summary>
    public void RemoveGodHeroTip()
    {
        UnityEngine.Object.Destroy(mIcon);
        mIcon = null;
        isHasTounchGodHero = false;
    }

    /// <summary>
    /// Does nothing until a recharge count exists, or while isShowHeroIcon is set and no team
    /// entries remain.
    /// </summary>
    private void AddHeroIcon()
    {
        if (mChargeNumber < 0)
        {
            return;
        }
        if (isShowHeroIcon && mHeroTeamList.Count == 0)
        {
            return;
        }

        // The icon is attached to the tavern building's node under the first UIRoot; if that node
        // is absent, nothing is created.
        GameObject starsCollectionPoint = UnityHelper.GetObject(UIRoot.list[0].gameObject, "City/Home/BuildScalePanel/BuildTransform/Tavern");
        if (starsCollectionPoint == null)
        {
            return;
        }

        // The name set below is what this check looks for, so a second call does not add a second
        // icon.
        if (UnityHelper.GetObject(starsCollectionPoint, "TavernHeroIcon")!= null)
        {
            return;
        }

        if (mIcon != null)
        {
            return;
        }
        GameObject prefab = AssetManager.LoadAtModule("TavernHeroIcon", "Tavern");
        GameObject icon = GameObject.Instantiate(prefab) as GameObject;
        icon.transform.parent = starsCollectionPoint.transform;
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = new Vector3(0, 120);
        icon.name = "TavernHeroIcon";
    }


    public void LevelUp()
    {
    }

    public void RemoveHeroShowIcon(int id)
    {
        if (mHeroTeamList == null)
        {
            return;
        }

        // Iterates over a copy of the pairs because keys may be removed from mHeroTeamList inside
        // the loop, which would break enumeration of the dictionary itself.
        foreach (KeyValuePair<int, List<string>> item in new List<KeyValuePair<int, List<string>>>(mHeroTeamList))
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                // Each string needs at least two '_' parts; the second part is compared with the
                // id as text.
                if (item.Value[i].Split('_')[1].Equals(id.ToString()))
                {
                    item.Value.RemoveAt(i);
                    if (item.Value.Count == 0)
                    {
                        // Keeps mHeroTeamNumber on the same key. With keys [5, 8, 9] and
                        // mHeroTeamNumber 2, removing 8 at index 1 lowers it to 1, still pointing
                        // at 9; removing a key at or after the index leaves it unchanged.
                        if (mHeroTeamNumber > mHeroTeamKeyList.IndexOf(item.Key))
                        {
                            mHeroTeamNumber -=1;
                        }
                        mHeroTeamKeyList.Remove(item.Key);
                        mHeroTeamList.Remove(item.Key);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Once a tip is found, isShowTip stays true and later calls return at once. The gem table is
    /// tried first, and the gold table is reached only when the gem table leaves no unowned hero.
    /// </summary>
    public void CheckHeroTip()
    {
        if (isShowTip)
        {
            return;
        }
        XmlHeroTipGem xmlVoGem = null;
        ArrayList list = XmlModel.GetAll("XmlHeroTipGem");
        int i = 0;
        // Stops at the first row whose gem exceeds the user's gold, or ends on the last row: with
        // 250 gold and rows at 100, 200 and 300, the row at 300 is used.
        for (i = 0; i < list.Count; i++)
        {
            xmlVoGem = list[i] as XmlHeroTipGem;
            if (xmlVoGem.gem > GlobalModel.GetUser().gold)
            {
                break;
            }
        }
        // The row's id lists hero ids joined by '|'. Ids the player already owns are removed, and
        // any that remain become listTipId.
        if (!xmlVoGem.id.Equals(string.Empty))
        {
            string[] str = xmlVoGem.id.Split('|');
            List<int> temp = new List<int>();
            for (int j = 0; j < str.Length; j++)
            {
                temp.Add(int.Parse(str[j]));
            }
            List<HeroValue> heroList = ModelManager.GetModel<GlobalModel>().Heros;
            for (int k = 0; k < heroList.Count; k++)
            {
                if (temp.Contains(heroList[k].hero_id))
                {
                    temp.Remove(heroList[k].hero_id);
                    if (temp.Count == 0)
                    {
                        break;
                    }
                }
            }
            if (temp.Count != 0)
            {
                isHeroTip = true;
                listTipId = temp;
                isShowTip =  true;
                return;
            }
        }


        XmlHeroTipGold xmlVoGold = null;
        list = XmlModel.GetAll("XmlHeroTipGold");
        for (int i1 = 0; i1 < list.Count; i1++)
        {
            xmlVoGold = list[i1] as XmlHeroTipGold;
            // Stops at the first row above the user's level or silver; otherwise the loop ends on
            // the last row.
            if (xmlVoGold.lv > GlobalModel.GetUser().level || xmlVoGold.gold > GlobalModel.GetUser().silver)
            {   
                break;
            }
        }
        // Proceeds only when that row's gold is below the user's silver. At level 10 with 500
        // silver and rows (lv 5, gold 100) and (lv 20, gold 200), the loop stops on the second row
        // because of its level, and 200 < 500 lets its ids be checked; a stop caused by gold fails
        // this test.
        if (xmlVoGold.gold < GlobalModel.GetUser().silver)
        {
            if (!xmlVoGold.id.Equals(string.Empty))
            {
                string[] str = xmlVoGold.id.Split('|');
                List<int> temp = new List<int>();
                for (int p = 0; p < str.Length; p++)
                {
                    temp.Add(int.Parse(str[p]));
                }
                List<HeroValue> heroList = ModelManager.GetModel<GlobalModel>().Heros;
                for (int k = 0; k < heroList.Count; k++)
                {
                    if (temp.Contains(heroList[k].hero_id))
                    {
                        temp.Remove(heroList[k].hero_id);
                        if (temp.Count == 0)
                        {
                            break;
                        }
                    }
                }
                if (temp.Count != 0)
                {
                    isHeroTip = true;
                    listTipId = temp;
                    isShowTip = true;
                    return;
                }
            }
        }
    }
} 
