/*
 * Keeps three ranking boards on one shared list, with a tab strip above it. InitView registers one
 * observer per board and then sends all three requests. Each reply stores its entries and the
 * player's own rank, then rebuilds the tabs. Only the user power reply also fills the board,
 * because type 0 is the tab highlighted by default. Clicking a tab swaps the shared list's
 * renderer and data, and Animate limits the entry animation to the first showing of each board.
 */
namespace SLGLibrary
{
    /// <summary>
    /// Three ranking boards: type 0 is user power, 1 is prosperity and 2 is family. Each board
    /// animates its entries only the first time it is shown.
    /// </summary>
    class LRankingController : LSharpBehaviour
    {
        private RankingModel mModel;

        private UIListContent mOptionListContent;
        private ListCollection mRankingOptionCollection;

        private UIListContent mListContent;
        private ListCollection mRankingCollection;

        private RankFamilyListValue[] mListRankFamily;
        private BattleProsperityListValue[] mListBattleProsperity;
        private RankUserPowerValue[] mListRankUserPower;

        /// <summary>
        /// The player's own rank on each board, shown on the matching tab; each stays 0 until its
        /// reply has arrived.
        /// </summary>
        private int mFightingForce;
        private int mRnkingFamily;
        private int mRankingProsperity;

        /// <summary>
        /// The highlighted tab. SetOptionList sets it to the type 0 item, and OnClickItem compares
        /// clicks against it and replaces it.
        /// </summary>
        private OptionItemValue mOptionItemValue;

        private bool[] isAnimate;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        void InitView()
        {
            // One flag per board, indexed by the number passed to Animate.
            isAnimate = new bool[3];
            for (int i = 0; i < 3; i++)
            {
                isAnimate[i] = false;
            }


            mModel = ModelManager.GetModel<RankingModel>();
            // Each reply event has its own handler, and OnDestroy removes the same three pairs.
            mModel.AddObserver("Open_prosperity_ranking", UpdateProsperityData);
            mModel.AddObserver("Open_family_ranking", UpdateFamilyData);
            mModel.AddObserver("Open_user_power", UpdateData);
            mOptionListContent = UnityHelper.GetObject(transform, "Panel/ScrollView/ListContent").GetComponent<UIListContent>();
            mOptionListContent.ItemRenderer = AssetManager.LoadAtModule("RankingOptionItemRender", "Ranking");
            mOptionListContent.eventHandler = this.OnClickItem;

            mListContent = UnityHelper.GetObject(transform, "Panel/RankingScrollView/ListContent").GetComponent<UIListContent>();

            // All three requests are sent at once. Each reply rebuilds the option list, and only
            // the user power reply also fills the visible board.
            mModel.RangingFamily();
            mModel.RankingProsperity();
            mModel.RankingUserPower();
        }

        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("Open_prosperity_ranking", UpdateProsperityData);
                mModel.RemoveObserver("Open_family_ranking", UpdateFamilyData);
                mModel.RemoveObserver("Open_user_power", UpdateData);
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Stores the user power reply and then draws that board at once.
        /// </summary>
        private void UpdateData(object data)
        {
            UpdateFightingForceData(data);
            UpdateUIListContentUserPowerData();
        }

        /// <summary>
        /// Because it reads the three rank fields, a tab whose reply has not come yet shows 0 until
        /// a later reply rebuilds the strip.
        /// </summary>
        private void SetOptionList(object data = null)
        {
            // Each reply rebuilds the tabs and resets the highlight to type 0, whatever tab is
            // selected.
            mRankingOptionCollection = new ListCollection();

            for (int i = 0; i < 3; i++)
            {
                OptionItemValue itemValue = new OptionItemValue();

                itemValue.type = i;

                if (i == 0)
                {
                    itemValue.ranking = mFightingForce;
                }

                if (i == 1)
                {
                    itemValue.ranking = mRankingProsperity;
                }

                if (i == 2)
                {
                    itemValue.ranking = mRnkingFamily;
                }

                if (i == 0)
                {
                    itemValue.isLight = true;
                    mOptionItemValue = itemValue;
                }

                mRankingOptionCollection.Add(itemValue);
            }

            mOptionListContent.DataProvider = mRankingOptionCollection;
        }

        /// <summary>
        /// Stores the family entries and rank only. The board itself is drawn when tab 2 is
        /// clicked.
        /// </summary>
        private void UpdateFamilyData(object data)
        {
            RankFamilyInfoValue infoValue = data as RankFamilyInfoValue;
            mListRankFamily = infoValue.list_vo;
            mRnkingFamily = infoValue.myRank;

            this.SetOptionList();
        }

        private void UpdateProsperityData(object data)
        {
            RankProsperityInfoValue infoValue = data as RankProsperityInfoValue;
            mListBattleProsperity = infoValue.list_vo;
            mRankingProsperity = infoValue.myRank;

            this.SetOptionList();
        }

        private void UpdateFightingForceData(object data)
        {
            RankUserPowerListValue infoValue = data as RankUserPowerListValue;
            mListRankUserPower = infoValue.list_vo;
            mFightingForce = infoValue.myRank;
            this.SetOptionList();
        }

        /// <summary>
        /// mListContent serves all three boards, so each builder replaces both the renderer and the
        /// whole collection.
        /// </summary>
        private void UpdateUIListContentFamilyData()
        {
            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("RankingFamilyItemRender", "Ranking");
            mRankingCollection = new ListCollection();

            // With no reply yet the board is emptied and Animate is not called, so the animation
            // is still pending for when the data arrives.
            if (mListRankFamily == null)
            {
                mListContent.DataProvider = mRankingCollection;
                return;
            }

            for (int i = 0; i < mListRankFamily.Length; i++)
            {
                // The rank shown is the list position, starting at 1, so the server order is the
                // ranking order.
                mListRankFamily[i].mRanking = i + 1;
                mRankingCollection.Add(mListRankFamily[i]);
            }

            mListContent.DataProvider = mRankingCollection;
            // Family uses animation slot 0 and user power uses 2, which is the reverse of their
            // tab types.
            Animate(0);
        }

        private void UpdateUIListContentProsperityData()
        {
            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("RankingProsperityItemRender", "Ranking");
            mRankingCollection = new ListCollection();

            if (mListBattleProsperity == null)
            {
                mListContent.DataProvider = mRankingCollection;
                return;
            }

            for (int i = 0; i < mListBattleProsperity.Length; i++)
            {
                // Prosperity ranks are numbered from list position in the same way as family
                // ranks.
                mListBattleProsperity[i].mRanking = i + 1;
                mRankingCollection.Add(mListBattleProsperity[i]);
            }

            mListContent.DataProvider = mRankingCollection;

            Animate(1);
        }

        private void UpdateUIListContentUserPowerData()
        {
            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("RankingUserPowerItemRender", "Ranking");
            mRankingCollection = new ListCollection();

            if (mListRankUserPower == null)
            {
                mListContent.DataProvider = mRankingCollection;
                return;
            }

            // Unlike the other two boards, no mRanking is assigned to user power entries here.
            for (int i = 0; i < mListRankUserPower.Length; i++)
            {
                mRankingCollection.Add(mListRankUserPower[i]);
            }

            mListContent.DataProvider = mRankingCollection;

            Animate(2);
        }

        /// <summary>
        /// Plays the entry animation only the first time a slot is used. For example, clicking the
        /// prosperity tab runs Animate(1) and sets isAnimate[1]. Clicking it again after another
        /// tab only rebinds the data.
        /// </summary>
        void Animate(int num)
        {
            if (!isAnimate[num])
            {
                mListContent.InvalidAnimateNow(2);
                isAnimate[num] = true;
            }   
        }

        private void OnClickItem(string type, object data)
        {
            AudioManager.PlaySound("switch_interface");
            OptionItemValue item = data as OptionItemValue;

            // Clicking the tab that is already active does nothing beyond the sound.
            if (item.type == mOptionItemValue.type)
            {
                return;
            }

            // Tab types map to builders as 0 user power, 1 prosperity and 2 family.
            if (item.type == 0)
            {
                UpdateUIListContentUserPowerData();
            }

            if (item.type == 1)
            {
                UpdateUIListContentProsperityData();
            }

            if (item.type == 2)
            {
                UpdateUIListContentFamilyData();
            }

            // The old tab is cleared and redrawn before mOptionItemValue is reassigned, since
            // after that line the old item can no longer be reached.
            mOptionItemValue.isLight = false;
            mOptionListContent.DataProvider.UpdateItem(mOptionItemValue);
            mOptionItemValue = item;
            item.isLight = true;
            mOptionListContent.DataProvider.UpdateItem(item);
        }
    }
}
