/*
 * Fills the end-of-event popup. Start resolves the labels, sets their language texts, wires the OK
 * button and prepares the reward list. CommitData then copies the killer's name, this player's
 * damage and formatted rank from mMain.mData into the labels, and the rewards into the list.
 * Closing clears WorldBossEndPopup.mInstance before the popup object is removed.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LWorldBossEndPopup:LSharpBehaviour
    {
        private WorldBossEndPopup mMain;

        private UILabel mLblTitle;
        private UILabel mLblTopTitle;
        private UILabel mLblNameTitle;
        private UILabel mLblAttackTitle;
        private UILabel mLblRankTitle;

        private UILabel mLblName;
        private UILabel mLblAttack;
        private UILabel mLblRank;

        private UILabel mLblBottomTitle;

        private UILabel mLblOK;

        private UILabel mLblTips;

        private UIButton mBtnOK;

        private UIListContent mList;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // mScript is cast to the owning WorldBossEndPopup, whose mData CommitData reads.
            mMain = mScript as WorldBossEndPopup;
        }

        protected override void Start()
        {
            mLblTitle = UnityHelper.GetLabel(transform, "Title");
            mLblTopTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title");
            mLblNameTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title_name");
            mLblAttackTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title_attack");
            mLblRankTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title_rank");

            mLblName = UnityHelper.GetLabel(transform, "Middle/Top/name");
            mLblAttack = UnityHelper.GetLabel(transform, "Middle/Top/attack");
            mLblRank = UnityHelper.GetLabel(transform, "Middle/Top/rank");

            mLblBottomTitle = UnityHelper.GetLabel(transform, "Middle/Bottom/Title");

            mLblOK = UnityHelper.GetLabel(transform, "Btn_ok/Label");

            mLblTips = UnityHelper.GetLabel(transform, "Tips");

            mLblTitle.text = XmlModel.GetLanguage("worldboss_endTitle");
            mLblTopTitle.text = XmlModel.GetLanguage("worldboss_endTopTitle");
            mLblNameTitle.text = XmlModel.GetLanguage("worldboss_endName");
            mLblAttackTitle.text = XmlModel.GetLanguage("worldboss_endAttack");
            mLblRankTitle.text = XmlModel.GetLanguage("worldboss_endRank");

            mLblBottomTitle.text = XmlModel.GetLanguage("worldboss_endBottomTitle");

            mLblOK.text = XmlModel.GetLanguage("com_confirm");

            mLblTips.text = XmlModel.GetLanguage("worldboss_endTips");

            mBtnOK = UnityHelper.GetButton(transform, "Btn_ok");
            EventDelegate.Add(mBtnOK.onClick, OnClickOK);

            mList = UnityHelper.GetObject(transform, "Middle/Bottom/ListAward/List").GetComponent<UIListContent>();
            mList.ItemRenderer = AssetManager.LoadAtModule("WorldBossEndItemRenderer", "WorldBoss");
            mList.DataProvider = new ListCollection();


            // base.Start() is called only after every label and the list have been assigned.
            base.Start();
        }

        private void OnClickOK()
        {
            AudioManager.PlayButtonSound();
            Close();
        }

        /// <summary>
        /// Does nothing while mData is null. The list is cleared and refilled only when Reward has
        /// entries, so a null or empty Reward leaves earlier items in place.
        /// </summary>
        protected void CommitData()
        {
            if (mMain.mData != null)
            {
                mLblName.text = mMain.mData.Kill_name;
                mLblAttack.text = mMain.mData.Hurt_hp.ToString();
                // Order_num is inserted into the worldboss_rank language pattern with
                // string.Format.
                mLblRank.text = string.Format(XmlModel.GetLanguage("worldboss_rank"), mMain.mData.Order_num.ToString());


                if (mMain.mData.Reward != null && mMain.mData.Reward.Length > 0)
                {
                    mList.DataProvider.Clear();
                    for (int i = 0; i < mMain.mData.Reward.Length; i++)
                    {
                        // Each reward becomes a comma-joined bid,id,num string for
                        // WorldBossEndItemRenderer; for example, bid 3, id 1001 and num 5 give
                        // 3,1001,5.
                        string rewardString = mMain.mData.Reward[i].bid.ToString() + "," + mMain.mData.Reward[i].id.ToString();
                        rewardString = rewardString + "," + mMain.mData.Reward[i].num;
                        mList.DataProvider.Add(rewardString);
                    }
                }
            }
        }

        private void Close()
        {
            // The static mInstance is cleared before PopupManager removes the object.
            WorldBossEndPopup.mInstance = null;
            PopupManager.RemovePopup(gameObject, true);
        }

        /// <summary>
        /// Empty override that does not call base.OnDestroy.
        /// </summary>
        protected override void OnDestroy()
        {
        }

    }

}
