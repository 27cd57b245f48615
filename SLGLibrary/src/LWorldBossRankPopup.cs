/*
 * Fills the world-boss ranking popup from its owning WorldBossRankPopup. Start resolves and labels
 * the widgets, wires the close button and item clicks, and prepares the list. CommitData then
 * shows this player's rank, the top killer's portrait and name, and every ranking entry.
 * mMain.mData supplies the entries, and mMain.mValue, cast to WorldBossValue, supplies the rank
 * and the killer.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LWorldBossRankPopup : LSharpBehaviour
    {
        private WorldBossRankPopup mMain;

        private UILabel mLblTitle;

        private UILabel mLblRank;
        private UILabel mLblRankNum;

        private UILabel mLblName;
        private UILabel mLblPower;
        private UILabel mLblHurt;

        private UILabel mLblTopPlayerName;
        private UILabel mLblTopPlayerDesc;
        private UISprite mSprHead;

		private UIListContent mList;

        private UIButton mBtn_close;


        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // mScript is cast to the owning WorldBossRankPopup, whose mData and mValue CommitData
            // reads.
            mMain = mScript as WorldBossRankPopup;
        }


        protected override void Start()
        {

            //title
            mLblTitle = UnityHelper.GetLabel(transform, "Title");

            mLblRank = UnityHelper.GetLabel(transform, "Top/Left/MyRank");
            mLblRankNum = UnityHelper.GetLabel(transform, "Top/Left/MyRankNum");

            mLblName = UnityHelper.GetLabel(transform, "ListTitle/Name");
            mLblPower = UnityHelper.GetLabel(transform, "ListTitle/Power");
            mLblHurt = UnityHelper.GetLabel(transform, "ListTitle/Hurt");

            mLblTopPlayerName = UnityHelper.GetLabel(transform, "Top/Middle/Name");
            mLblTopPlayerDesc = UnityHelper.GetLabel(transform, "Top/Middle/Desc");

            mLblTitle.text = XmlModel.GetLanguage("family_bossRankTitle");
            mLblRank.text = XmlModel.GetLanguage("family_bossMyRank");
            mLblTopPlayerDesc.text = XmlModel.GetLanguage("family_bossKillPeople");
            mLblName.text = XmlModel.GetLanguage("family_bossRankTitleName");
            mLblPower.text = XmlModel.GetLanguage("family_bossRankTitlePower");
            mLblHurt.text = XmlModel.GetLanguage("family_bossRankTitleHurt");

            //head
            mSprHead = UnityHelper.GetSprite(transform, "Top/Middle/icon");

            //close
            mBtn_close = UnityHelper.GetButton(transform, "Btn_close");
            EventDelegate.Add(mBtn_close.onClick, OnClickClose);

			mList = UnityHelper.GetObject(transform, "ListRank/List").GetComponent<UIListContent>();
            mList.ItemRenderer = AssetManager.LoadAtModule("WorldBossRankItemRenderer", "WorldBoss");
            mList.DataProvider = new ListCollection();
            // Item clicks arrive as a type and a data object. The data is cast to DefianterValue
            // and opens the arena player info popup with -1 for both extra arguments.
            mList.eventHandler = OnClickItem;

            base.Start();
        }

        private void OnClickItem(string type, object data)
        {
            DefianterValue value = data as DefianterValue;
            ArenaPlayerInfoPopup.Show(value, -1, -1);
        }

        /// <summary>
        /// The close button plays the close sound and goes through WorldBossRankPopup.Hide. The
        /// private Close below instead clears mInstance and removes the object directly.
        /// </summary>
        private void OnClickClose()
        {
            AudioManager.PlayCloseSound();
            WorldBossRankPopup.Hide();
        }

        protected void CommitData()
        {
            if (mMain.mData != null)
            {
                // mValue is cast without a check, so it must be a WorldBossValue whenever mData is
                // set. Self_hurt[2] is the rank, the same index the screen uses.
                WorldBossValue value = mMain.mValue as WorldBossValue;

                mLblRankNum.text = value.Self_hurt[2].ToString();

                // No killer (null or empty Last_win_name) means no one has killed the boss yet: the
                // portrait is cleared and a placeholder text is shown; otherwise the first killer shows.
                if (value.Last_win_name != null && value.Last_win_name.Length > 0)
                {
                    // The portrait sprite name is h followed by the avatar id, so AvatarID 12
                    // gives h12.
                    mSprHead.spriteName = "h" + value.Last_win_name[0].AvatarID;
                    mLblTopPlayerName.text = value.Last_win_name[0].Kname;
                }
                else {
                    mSprHead.spriteName = "";
                    mLblTopPlayerName.text = XmlModel.GetLanguage("family_bossRankNotKiller");
                }


                // Unlike the screen's five-row preview, every entry is listed. The list is
                // refilled only when entries exist, and InvalidAnimateNow(2) follows each refill.
                if (mMain.mData.listVO != null && mMain.mData.listVO.Length > 0)
                {
                    mList.DataProvider.Clear();
                    for (int i = 0; i < mMain.mData.listVO.Length; i++)
                    {
                        mList.DataProvider.Add(mMain.mData.listVO[i]);
                    }

                    mList.InvalidAnimateNow(2);
                }
            }
        }

        private void Close()
        {
            WorldBossRankPopup.mInstance = null;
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
