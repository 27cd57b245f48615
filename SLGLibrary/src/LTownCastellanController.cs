/*
 * Shows a town summary panel for the current user. Start reads the city, global and ranking
 * models, fills the labels from user fields and config lookups, sums prosperity values over the
 * city's buildings, and derives office details from prestige. After that, model notifications
 * refresh single pieces: the claimed salary, the nickname, the avatar and the rank. OnDestroy
 * removes the observers that Start adds, using the same handler references. mUser is a reference
 * to GlobalModel.User taken once in Start, so the change handlers re-read its current fields
 * instead of taking data from the notification.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LTownCastellanController : LSharpBehaviour
    {
        UIButton mBtnChange;
        UIButton mBtnGet;
        UILabel mLblChange;
        UILabel mLblGet;
        UILabel mLblCastelTitle;
        UILabel mLblJobTitle;
        UILabel mLblLevel;
        UILabel mLblCheng;
        UILabel mLblCoor;
        UILabel mLblBoom;
        UILabel mLblRank;
        UILabel mLblZhan;
        UILabel mLblJobName;
        UILabel mLblAward;
        UILabel mLblBingAdd;
        UILabel mLblHitAdd;
        UILabel mLblFeng;

        /// <summary>
        /// User object shared with GlobalModel. OnChangeName and OnChangeHead read its nickname and
        /// avatarID again when notified.
        /// </summary>
        private UserValue mUser;
        private UIFamilyEM mIcon;
        private CityModel mCityModel;
        private GlobalModel mGlobalModel;
        private RankingModel mRankModel;

        /// <summary>
        /// Floating text from ShowLabel is parented under this panel. The prefab below is loaded
        /// once in Start and instantiated on every call.
        /// </summary>
        private UIPanel mTextPanel;
        private GameObject mLabelPrefab;

        UISprite mSpIcon;
        UILabel mLblJob;
        UILabel mLblWeiWang;
        UILabel mLblAddBing;
        UILabel mLblAddHit;
        UILabel mLblGold;
        UILabel mLblBoomName;
        UILabel mLblRankName;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        /// <summary>
        /// Observers are registered before any label is filled, so a notification that arrives
        /// later updates a panel that is already fully built.
        /// </summary>
        protected override void Start()
        {
            mCityModel = ModelManager.GetModel<CityModel>();
            // Each handler added here is removed in OnDestroy by the same method group, so the
            // handler names must stay in step in both places.
            mCityModel.AddObserver("GetOfficePaid", OnGetPaid);
            mCityModel.AddObserver("ChangeName", OnChangeName);
            mCityModel.AddObserver("ChangeHead", OnChangeHead);

            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mUser = mGlobalModel.User;

            mRankModel = ModelManager.GetModel<RankingModel>();
            mRankModel.AddObserver("Open_user_power", ReturnRankNum);

            mBtnChange = UnityHelper.GetButton (transform, "change");
            // Only opens the rename popup. The label changes when the model raises "ChangeName".
            EventDelegate.Add(mBtnChange.onClick, () =>{
                AudioManager.PlayButtonSound ();
                ChangeNamePopup.Show(true);
            });
            mLblChange = UnityHelper.GetLabel (mBtnChange.transform, "Label");
            mLblChange.text = XmlModel.GetLanguage ("town_gai");

            var btnTip = UnityHelper.GetButton(transform, "btnGoldTip");
            EventDelegate.Add(btnTip.onClick, () =>
            {
                AudioManager.PlayButtonSound();
                SalaryInfoPopup.Show(ModuleManager.Current.transform);
            });
            
            mBtnGet = UnityHelper.GetButton (transform, "Get");
            // The button is enabled and flagged under the same condition, that isPaid is false.
            // OnGetPaid disables the button and removes the flag once isPaid becomes true.
            mBtnGet.isEnabled = !mCityModel.isPaid;
            if (!mCityModel.isPaid)
            {
                CityController.AddFlag(mBtnGet.transform, 70, 30, "flag");
            }
            EventDelegate.Add(mBtnGet.onClick, OnClickGetAward);
            mLblGet = UnityHelper.GetLabel (mBtnGet.transform, "Label");
            mLblGet.text = XmlModel.GetLanguage ("town_ling");

            mLblCastelTitle = UnityHelper.GetLabel (transform, "castellanDecs/title");
            mLblCastelTitle.text = XmlModel.GetLanguage ("town_castellan");
            mLblJobTitle = UnityHelper.GetLabel (transform, "jobDecs/title");
            mLblJobTitle.text = XmlModel.GetLanguage ("town_job");
            mLblLevel = UnityHelper.GetLabel (transform, "castellanDecs/level");
            mLblLevel.text = "Lv." + mUser.level;

            mLblCheng = UnityHelper.GetLabel (transform, "castellanDecs/chengzhu");
            mLblCheng.text = mUser.nickname;

            mLblCoor = UnityHelper.GetLabel (transform, "castellanDecs/zuobiao");
            // The place's config name is followed by the region id and a localized suffix. For
            // example, name "A" and region 3 give "A3" plus the suffix.
            XmlBuild build = XmlModel.Get("XmlBuild", mUser.place_id) as XmlBuild;
            mLblCoor.text = build.name;
            mLblCoor.text += mUser.region_id + XmlModel.GetLanguage ("place_qu");

            mLblJob = UnityHelper.GetLabel (transform, "jobDecs/jobName");
            mLblWeiWang = UnityHelper.GetLabel (transform, "jobDecs/weiwangName");
            mLblAddBing = UnityHelper.GetLabel (transform, "jobDecs/addBingName");
            mLblAddHit = UnityHelper.GetLabel (transform, "jobDecs/addHitName");
            mLblGold = UnityHelper.GetLabel (transform, "jobDecs/goldName");
            mLblBoomName = UnityHelper.GetLabel (transform, "castellanDecs/fangrongNum");
            mLblRankName = UnityHelper.GetLabel (transform, "castellanDecs/rankNum");

            mSpIcon = UnityHelper.GetSprite (transform, "Head/Sprite");
            // Sprite names are "h" followed by the avatar id, so avatarID 5 gives "h5".
            // OnChangeHead uses the same rule.
            mSpIcon.spriteName = "h" + mUser.avatarID;
            UIEventListener.Get (mSpIcon.gameObject).onClick = (GameObject go) =>
            {
                AudioManager.PlayButtonSound();
                ProfileImagePopup.Show();
            };

            // Six building ids are looked up unconditionally, each through its own config type at
            // the building's clv. The sum of their prosperity_value fields starts the total. Each
            // lookup needs GetBuildDataById to return data.
            XmlCastle castleXml = XmlModel.Get("XmlCastle", mCityModel.GetBuildDataById(22000001).clv) as XmlCastle;
            XmlBarracks barrackXml = XmlModel.Get("XmlBarracks", mCityModel.GetBuildDataById(22000007).clv) as XmlBarracks;
            XmlWarehouse wareXml = XmlModel.Get("XmlWarehouse", mCityModel.GetBuildDataById(22000003).clv) as XmlWarehouse;
            XmlResidence resXml = XmlModel.Get("XmlResidence", mCityModel.GetBuildDataById(22000004).clv) as XmlResidence;
            XmlSmithy smithyXml = XmlModel.Get("XmlSmithy", mCityModel.GetBuildDataById(22000002).clv) as XmlSmithy;
            XmlMarket marketXml = XmlModel.Get("XmlMarket", mCityModel.GetBuildDataById(22000009).clv) as XmlMarket;
            float num = castleXml.prosperity_value + barrackXml.prosperity_value + wareXml.prosperity_value + resXml.prosperity_value + smithyXml.prosperity_value +
                marketXml.prosperity_value;
            // These ids are added only when building data exists for them. Each one is fetched
            // twice: once for the null test and once for clv.
            if (mCityModel.GetBuildDataById(22000010) != null)
            {
                XmlResidence resXml1 = XmlModel.Get("XmlResidence", mCityModel.GetBuildDataById(22000010).clv) as XmlResidence;
                num += resXml1.prosperity_value;
            }
            if (mCityModel.GetBuildDataById(22000011) != null)
            {
                XmlResidence resXml2 = XmlModel.Get("XmlResidence", mCityModel.GetBuildDataById(22000011).clv) as XmlResidence;
                num += resXml2.prosperity_value;
            }
            if (mCityModel.GetBuildDataById(22000012) != null)
            {
                XmlResidence resXml3 = XmlModel.Get("XmlResidence", mCityModel.GetBuildDataById(22000012).clv) as XmlResidence;
                num += resXml3.prosperity_value;
            }
            if (mCityModel.GetBuildDataById(22000008) != null)
            {
                XmlFarm farmg = XmlModel.Get("XmlFarm", mCityModel.GetBuildDataById(22000008).clv) as XmlFarm;
                num += farmg.prosperity_value;
            }
            if (mCityModel.GetBuildDataById(22000005) != null)
            {
                XmlArena arenag = XmlModel.Get("XmlArena", mCityModel.GetBuildDataById(22000005).clv) as XmlArena;
                num += arenag.prosperity_value;
            }
            if (mCityModel.GetBuildDataById(22000006) != null)
            {
                XmlMeeting meeg = XmlModel.Get("XmlMeeting", mCityModel.GetBuildDataById(22000006).clv) as XmlMeeting;
                num += meeg.prosperity_value;
            }

            mLblBoom = UnityHelper.GetLabel (transform, "castellanDecs/fangrong");
            mLblBoom.text = XmlModel.GetLanguage ("town_boom");
            // FloorToInt drops the fraction before display, so a total of 123.7 shows as 123.
            mLblBoomName.text = Mathf.FloorToInt(num).ToString();
            mLblZhan = UnityHelper.GetLabel (transform, "castellanDecs/zhan");
            mLblZhan.text = mGlobalModel.setAllPower ().ToString();
            mLblJobName = UnityHelper.GetLabel (transform, "jobDecs/job");
            mLblAward = UnityHelper.GetLabel (transform, "jobDecs/weiwang");
            mLblBingAdd = UnityHelper.GetLabel (transform, "jobDecs/addBing");
            mLblHitAdd = UnityHelper.GetLabel (transform, "jobDecs/addHit");
            mLblFeng = UnityHelper.GetLabel (transform, "jobDecs/gold");

            mIcon = UnityHelper.Get<UIFamilyEM> (transform, "Icon");
            // The family id is passed only when family_name is non-empty. The icon's collider, and
            // with it the click that opens "Family", is enabled only when huid is non-empty.
            mIcon.SetData (mUser.family_name == "" ? "" : mUser.huid, mUser.family_name);
            mIcon.gameObject.GetComponent<BoxCollider> ().enabled = mUser.huid != "";
            UIEventListener.Get (mIcon.gameObject).onClick = (GameObject go) =>
            {
                AudioManager.PlayButtonSound();
                ModuleManager.Show("Family");
            };
            mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
            mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");

            // The result must hold at least two entries. Entry 0 supplies the name, bonus, salary
            // and addFeng. Entry 1 supplies only the prestige target. For example, prestige 350
            // and a next requirement of 500 show "350/500".
            var getList = mCityModel.GetOfficeByPoint (mUser.prestige);
            mLblJobName.text = getList [0].name;
            mLblJob.text = XmlModel.GetLanguage ("town_office");
            // Both bonus labels show value divided by 10, so a value of 150 shows "15%".
            mLblHitAdd.text = (getList [0].value / 10) + "%";
            mLblAddHit.text = XmlModel.GetLanguage ("town_hit");
            mLblBingAdd.text = (getList [0].value / 10) + "%";
            mLblAddBing.text = XmlModel.GetLanguage ("town_bing");
            mLblFeng.text = " " + getList [0].salary;
            mLblGold.text = XmlModel.GetLanguage ("town_get");
            mLblAward.text = mUser.prestige.ToString ();
            mLblAward.text = mLblAward.text + "/" + getList [1].prestige_required;
            mLblWeiWang.text = XmlModel.GetLanguage ("town_wei");
            // The salary is stored on the city model so OnGetPaid can float "+salary" after the
            // claim succeeds.
            mCityModel.addFeng = getList [0].salary;

            // Rank data is requested only when none is cached. The reply arrives through the
            // "Open_user_power" observer registered above. A cached list is applied at once
            // through the same handler.
            if (mRankModel.mRankUserPowerListValue == null)
            {
                mRankModel.RankingUserPower ();
            }
            else
            {
                ReturnRankNum (mRankModel.mRankUserPowerListValue);
            }
      
        }

        /// <summary>
        /// The null checks cover a panel destroyed before Start assigned the models.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mCityModel != null)
            {
                mCityModel.RemoveObserver("GetOfficePaid", OnGetPaid);
                mCityModel.RemoveObserver("ChangeName", OnChangeName);
                mCityModel.RemoveObserver("ChangeHead", OnChangeHead);
            }
            if (mRankModel != null)
            {
                mRankModel.RemoveObserver("Open_user_power", ReturnRankNum);
            }
        }

        /// <summary>
        /// Handles both the cached list and the observer payload, and expects a
        /// RankUserPowerListValue. The rank title label is looked up again on every call.
        /// </summary>
        void ReturnRankNum(object data)
        {
            var userValue = data as RankUserPowerListValue;
            mLblRank = UnityHelper.GetLabel (transform, "castellanDecs/rank");
            mLblRank.text = XmlModel.GetLanguage ("town_rank");
            mLblRankName.text = userValue.myRank.ToString ();
        }

        /// <summary>
        /// Runs on "GetOfficePaid". It re-reads isPaid rather than the payload, floats the stored
        /// addFeng in green, and removes the flag only when one exists and the salary is now paid.
        /// </summary>
        void OnGetPaid(object data)
        {
            mBtnGet.isEnabled = !mCityModel.isPaid;
            ShowLabel("+" + mCityModel.addFeng.ToString(), Color.green);
            if (CityController.HasFlag(mBtnGet.transform) && mCityModel.isPaid)
            {
                CityController.RemoveFlag(mBtnGet.transform);
            }
        }

        /// <summary>
        /// Creates one floating label per call under mTextPanel, at 0.2 scale and local position
        /// (1,1,1). StartTween(1f,1f) then animates it.
        /// </summary>
        protected void ShowLabel(string text, Color color)
        {
            var label = GameObject.Instantiate(mLabelPrefab) as GameObject;
            label.transform.parent = mTextPanel.transform;
            label.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            label.transform.localPosition = Vector3.one;
            var bl = label.GetComponent<UIBattleLabel>();
            bl.label.color = color;
            bl.label.text = text;
            bl.StartTween(1f,1f);
        }

        void OnChangeName(object data)
        {
            mLblCheng.text = mUser.nickname;
        }

        void OnChangeHead(object data)
        {
            mSpIcon.spriteName = "h" + mUser.avatarID;
        }

        /// <summary>
        /// Only sends the request. The button state and floating text change when the model raises
        /// "GetOfficePaid".
        /// </summary>
        void OnClickGetAward()
        {
            mCityModel.RequestGetOfficePaid();
        }
    }
}
