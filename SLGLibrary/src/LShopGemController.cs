/*
 * Runs the gem shop tab as a horizontal list built from every XmlRecharge entry, with two entries
 * in each cell. The entries are split into halves, and entry i is paired with entry i + half in a
 * key of cids joined by '_'. The list is rebuilt on Start, on the model's "gem_shop_update", and
 * when a resource push reports a positive "mcard" value. The model flag mIsOpenBuyMcard skips the
 * entry animation and makes the validate callback spring the panel to a computed offset, after
 * which the flag is cleared. Clicking an item starts a platform payment with that entry's price
 * and pid.
 */
using UnityEngine;
using System.Collections;

namespace SLGLibrary
{
    class LShopGemController : LSharpBehaviour
    {
        private ShopModel mModel;

        private GlobalModel mGlobalModel;

        private UIListContent mListContent;

        private ListCollection mEquipmentCollection;

        private UILabel LblGoldNum;


        private UISprite mListUp;

        private UISprite mListDown;

        private float mTopNum = 14;

        /// <summary>
        /// Number of cells from the last build; the arrow checks multiply it by itemSize to get the
        /// content width.
        /// </summary>
        private int itemNum=0 ;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ShopModel>();
            // Recharge ids are initialised only when the model has none yet.
            if (mModel.RechargeId == null)
            {
                mModel.initRechargeId();
            }
            mModel.AddObserver("gem_shop_update", UpdateData);

            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.AddObserver("UpdateResource", UpdateUIList);

            mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopGemItemRender", "Pay");
            mListContent.eventHandler = OnClickItem;
            mListContent.DataProvider = null;
            // Runs after the list validates and scrolls the panel only while mIsOpenBuyMcard is
            // set.
            mListContent.onValidate = OnListValidata;

            mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;

            LblGoldNum = UnityHelper.GetLabel(transform, "Diamond/Label");
            LblGoldNum.text = GlobalModel.GetUser().gold.ToString();
            PanelCuesArrow();
            // Builds the list straight away from local data instead of waiting for a notification.
            UpdateData();
            base.Start();
        }

        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("gem_shop_update", UpdateData);
            }
            if (mGlobalModel != null)
            {
                mGlobalModel.RemoveObserver("UpdateResource", UpdateUIList);
            }
        }

        private void OnListValidata()
        {
            if (mModel.mIsOpenBuyMcard)
            {
                ArrayList Values = XmlModel.GetAll("XmlRecharge");

                // The cell count is half the entries, rounded up; for example, 7 entries give 4
                // cells.
                int num = Values.Count / 2;
                if (Values.Count % 2 == 1)
                {
                   num += 1;
                }
                if (num > 3)
                {
                    // With more than three cells, the panel springs to x = -(num - 4) * 200 - 70;
                    // for example, 4 cells give -70 and 5 cells give -270.
                    SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-(num - 4) * 200 - 70, 60), 10f);
                }
                // The flag is cleared here, so later validations do not move the panel again.
                mModel.mIsOpenBuyMcard = false;
                // After the jump, the up sprite shows if the content is wider than the view, and
                // down is hidden.
                mListUp.gameObject.SetActive((itemNum * mListContent.itemSize) > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x);
                mListDown.gameObject.SetActive(false);
            }
        }

        private void UpdateUIList(object data = null)
        {
            LblGoldNum.text = GlobalModel.GetUser().gold.ToString();
            PushResourceValue[] values = data as PushResourceValue[];
            // A data that is not a PushResourceValue array, including the default argument, is
            // ignored.
            if (values == null)
            {
                return;
            }
            for (int i = 0; i < values.Length; i++)
            {
                // Only a positive "mcard" entry triggers a rebuild, and the break means several
                // matching entries still rebuild just once.
                if (values[i].type.Equals("mcard") && values[i].value>0)
                {
                    ArrayList Values = XmlModel.GetAll("XmlRecharge");
                    mEquipmentCollection = new ListCollection();
                    int num = Values.Count / 2;
                    if (Values.Count % 2 == 1)
                    {
                        num += 1;
                    }
                    itemNum = num;
                    for (int j = 0; j < num; j++)
                    {
                        string key = (Values[j] as XmlRecharge).cid.ToString();
                        if ((j + num) != Values.Count)
                        {
                            key += "_" + (Values[j + num] as XmlRecharge).cid;
                        }
                        mEquipmentCollection.Add(key);
                    }
                    mListContent.DataProvider = mEquipmentCollection;
                    break;
                }
            }
        }


        private void UpdateData(object data = null)
        {
            
                ArrayList Values = XmlModel.GetAll("XmlRecharge");
                mEquipmentCollection = new ListCollection();
                int num = Values.Count / 2;
                if (Values.Count % 2 == 1)
                {
                    num += 1;
                }
                itemNum = num;
                for (int i = 0; i < num; i++)
                {
                    string key = (Values[i] as XmlRecharge).cid.ToString();
                    // With an odd count the last cell has no partner. For 7 entries num is 4, and
                    // i = 3 would pair with index 7, which equals Count, so that key holds only
                    // entry 3's cid.
                    if ((i + num) != Values.Count)
                    {
                        key += "_" + (Values[i + num] as XmlRecharge).cid;
                    }
                    mEquipmentCollection.Add(key);
                }
                mListContent.DataProvider = mEquipmentCollection;
                // When mIsOpenBuyMcard is set, the animation is skipped and OnListValidata
                // positions the panel instead.
                if (!mModel.mIsOpenBuyMcard)
                {
                    mListContent.InvalidAnimateNow(1f);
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
            // data must be an XmlRecharge; the payment also takes the login server id and the
            // current user's id.
            PlatformManager.GetInstance().Pay(value.price, login.Parameter.server_id, GlobalModel.GetUser().id, value.pid);
        }


        private void PanelCuesArrow()
        {
            mListUp = UnityHelper.GetSprite(transform, "Up");
            mListDown = UnityHelper.GetSprite(transform,"Down");
        }

        private void ListArrow()
        {
            // The list scrolls horizontally, so this compares the total cell width with the view
            // width; the down sprite shows only when the content is wider.
            mListDown.gameObject.SetActive((itemNum * mListContent.itemSize) > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x);
            mListUp.gameObject.SetActive(false);
        }

        private void RefreshListPanelCuesArrow() {
            // Up shows once x falls below mTopNum. Down shows while x is above mTopNum minus the
            // content width plus the view width; for example, 14 - 1000 + 600 = -386.
            mListUp.gameObject.SetActive((mListContent.transform.parent.localPosition.x < mTopNum));
            mListDown.gameObject.SetActive((mListContent.transform.parent.localPosition.x > (mTopNum - itemNum * mListContent.itemSize + mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x)));
        }
    }
}
