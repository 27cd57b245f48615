/*
 * Lists the entries of the "XmlRecharge" table in a horizontal list of two-entry columns and
 * starts a platform payment when one is clicked. Entries are split in halves: with count =
 * ceil(n/2), column i holds entry i and entry i + count, joined as "cid_cid". For 5 entries, count
 * is 3 and the columns are "c0_c3", "c1_c4" and "c2". InitView wires the ShopModel and GlobalModel
 * observers, looks up the arrow sprites before UpdateData uses them, and builds the list. The
 * model's mIsOpenBuyMcard flag makes the next validation skip the entry animation and scroll the
 * list instead.
 */
using System.Collections;
using UnityEngine;

namespace SLGLibrary
{
    class LPayController : LSharpBehaviour
    {
        /// <summary>
        /// Reference x position of the list's parent panel, used by the arrow checks in
        /// RefreshListPanelCuesArrow.
        /// </summary>
        private float mTopNum = 14f;

        private ShopModel mModel;
        private GlobalModel mGlobalModel;

        private UIListContent mListContent;
        private ListCollection mEquipmentCollection;

        private UILabel LblGoldNum;

        /// <summary>
        /// Number of columns in the list, used to measure its width for the arrows.
        /// </summary>
        private int itemNum;

        private UISprite mListUp;
        private UISprite mListDown;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        void InitView()
        {
            mModel = ModelManager.GetModel<ShopModel>();
            // The recharge ids are set up only when the model has none yet.
            if (mModel.RechargeId == null)
            {
                mModel.initRechargeId();
            }
            mModel.AddObserver("gem_shop_update", UpdateData);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.AddObserver("UpdateResource", this.UpdateUIList);
            this.mListContent = UnityHelper.GetObject(transform, "View/ScrollView/ListContent").GetComponent<UIListContent>();
            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopGemItemRender", "Pay");
            this.mListContent.eventHandler = this.OnClickItem;
            this.mListContent.DataProvider = null;
            this.mListContent.onValidate = this.OnListValidata;

            mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = this.RefreshListPanelCuesArrow;


            LblGoldNum = UnityHelper.GetLabel(transform, "View/Diamond/Label");
            LblGoldNum.text = GlobalModel.GetUser().gold.ToString();


            PanelCuesArrow();
            UpdateData();
        }

        protected override void OnDestroy()
        {
            if (mModel != null) { mModel.RemoveObserver("gem_shop_update", UpdateData); }
            if (mGlobalModel != null) { mGlobalModel.RemoveObserver("UpdateResource", this.UpdateUIList); }
            base.OnDestroy();
        }

        private void OnListValidata()
        {
            if (mModel.mIsOpenBuyMcard)
            {
                ArrayList cardList = XmlModel.GetAll("XmlRecharge");
                // InitPosition is the column count. For example, 9 entries give 5 columns and a
                // spring to x = -(5 - 4) * 200 - 70 = -270. Three columns or fewer stay where they
                // are.
                int InitPosition = cardList.Count / 2;
                if (cardList.Count % 2 == 1)
                {
                    InitPosition++;
                }

                if (InitPosition > 3)
                {
                    SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-(InitPosition - 4) * 200 - 70f, 60f), 10f);
                }

                // Clearing the flag makes this scroll happen only once per request.
                mModel.mIsOpenBuyMcard = false;

                mListUp.gameObject.SetActive(this.itemNum * this.mListContent.itemSize > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x);
                mListDown.gameObject.SetActive(false);
            }

        }

        private void UpdateUIList(object data = null)
        {
            // The gold label is refreshed on every resource push, even when the list is left
            // alone.
            LblGoldNum.text = GlobalModel.GetUser().gold.ToString();

            // Only an "mcard" entry with a positive value rebuilds the list. A data that is not a
            // PushResourceValue array is ignored.
            PushResourceValue[] list = data as PushResourceValue[];
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].type.Equals("mcard") && list[i].value > 0)
                {
                    ArrayList temp = XmlModel.GetAll("XmlRecharge");
                    mEquipmentCollection = new ListCollection();

                    int j = temp.Count / 2;

                    if (temp.Count % 2 == 1)
                    {
                        j++;
                    }

                    itemNum = j;

                    for (int n = 0; n < j; n++)
                    {
                        string id = (temp[n] as XmlRecharge).cid.ToString();


                        if (n + j != temp.Count)
                        {
                            id += "_" + (temp[n + j] as XmlRecharge).cid;
                        }
                        mEquipmentCollection.Add(id);
                    }
                    mListContent.DataProvider = mEquipmentCollection;
                    // The first matching entry rebuilds the list and later entries are skipped.
                    // Unlike UpdateData, this path runs no animation or arrow update.
                    break;
                }
            }
        }

        private void UpdateData(object data = null)
        {
            ArrayList temp = XmlModel.GetAll("XmlRecharge");
            mEquipmentCollection = new ListCollection();

            int count = temp.Count / 2;

            if (temp.Count % 2 == 1)
            {
                count++;
            }

            itemNum = count;

            for (int i = 0; i < count; i++)
            {
                string id = (temp[i] as XmlRecharge).cid.ToString();

                if (i + count != temp.Count)
                {
                    id += "_" + (temp[i + count] as XmlRecharge).cid;
                }

                mEquipmentCollection.Add(id);
            }

            mListContent.DataProvider = mEquipmentCollection;

            // When OnListValidata is about to scroll the list, the entry animation is skipped.
            if (!mModel.mIsOpenBuyMcard)
            {
                mListContent.InvalidAnimateNow(1);
            }

            ListArrow();
        }



        private void BuySuccess(object data)
        {
            LblGoldNum.text = GlobalModel.GetUser().gold.ToString();

        }

        private void OnClickItem(string type, object data)
        {
            XmlRecharge value = data as XmlRecharge;
            LoginModel login = ModelManager.GetModel<LoginModel>();
            // The clicked item's price and pid are passed to the platform along with the login
            // server id and the user id.
            PlatformManager.GetInstance().Pay(value.price, login.Parameter.server_id, GlobalModel.GetUser().id, value.pid);
        }

        private void PanelCuesArrow()
        {
            mListUp = UnityHelper.GetSprite(this.transform, "View/Up");
            mListDown = UnityHelper.GetSprite(this.transform, "View/Down");
        }

        private void ListArrow()
        {
            // The list starts at its first column, so Down shows only when the columns are wider
            // than the view, and Up is hidden.
            mListDown.gameObject.SetActive(this.itemNum * this.mListContent.itemSize > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x);
            mListUp.gameObject.SetActive(false);
        }

        private void RefreshListPanelCuesArrow()
        {
            mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.x < mTopNum);
            // Up shows once the panel is left of mTopNum, and Down shows until the far end is
            // reached. With 6 columns of 200 in an 800-wide view, Down hides at x = 14 - 1200 +
            // 800 = -386.
            mListDown.gameObject.SetActive(mListContent.transform.parent.localPosition.x > mTopNum - this.itemNum * mListContent.itemSize + mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x);

        }
    }
}
