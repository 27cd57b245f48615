/*
 * Runs the underground palace screen: Start wires the Show button, the list renderer and two model
 * observers, then asks the model to open the view. The model's list-success notification rebuilds
 * the scroll list, padded to at least four entries. A finished battle clears the model's map list
 * and requests it again. Clicking an entry opens a battle popup behind a cloud transition, and
 * that popup's close callback may mark the model entry as broken before its row is redrawn.
 */
using System.Collections.Generic;

namespace SLGLibrary
{
    internal class LUnderPalaceController : LSharpBehaviour
    {
        private UnderPalaceModel mModel;
        private UIButton mBtnShow;
        private UIListContent mScrollList;
        private ListCollection mListData;

        /// <summary>
        /// Set in InitLSharp from the passed data; Start dereferences it at once, so InitLSharp
        /// must have received an UnderPalaceController first.
        /// </summary>
        private UnderPalaceController mMain;
        //--------------------------------------------
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            this.mMain = (data as UnderPalaceController);
        }

        protected override void Start()
        {
            this.mMain.HideTab();
            this.mModel = ModelManager.GetModel<UnderPalaceModel>();
            this.mBtnShow = UnityHelper.GetButton(this.transform, "view/Show");
            EventDelegate.Add(this.mBtnShow.onClick, new EventDelegate.Callback(this.ClickShow));

            this.mScrollList = UnityHelper.Get<UIListContent>(this.transform, "view/ScrollView/ListContent");
            this.mScrollList.ItemRenderer = AssetManager.LoadAtModule("UnderPalaceItemRenderer", "UnderPalace");
            this.mScrollList.eventHandler = new TypeEventHandler(this.OnClickEnter);

            this.mMain.title = ModelManager.GetModel<CityModel>().GetXmlByName("UnderPalace").name;

            // Both observers are registered before the request below, so the reply notification
            // has a handler waiting.
            this.mModel.AddObserver("Get_palace_list_succee", new NotificationObserver(this.GetViewInfoCallBack));
            this.mModel.AddObserver("FinishThisBattle", new NotificationObserver(this.FinishBattleCallBack));

            this.mModel.RequestOpenPalaceView();
        }

        protected override void OnDestroy()
        {
            if (this.mModel != null)
            {
                // Mirrors the two registrations in Start; the null check covers destruction before
                // Start ever assigned mModel.
                this.mModel.RemoveObserver("Get_palace_list_succee", new NotificationObserver(this.GetViewInfoCallBack));
                this.mModel.RemoveObserver("FinishThisBattle", new NotificationObserver(this.FinishBattleCallBack));
            }
        }

        private void GetViewInfoCallBack(object data)
        {
            // A fresh collection per reply keeps repeated replies from stacking rows; DataProvider
            // is only reassigned when the data really is a list.
            this.mListData = new ListCollection();
            List<PalaceMapValue> list = data as List<PalaceMapValue>;
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    this.mListData.Add(list[i]);
                }
                //不足4个；补足4个
                int num = this.mListData.Count;
                if (num < 4)
                {
                    for (int j = 0; j < 4 - num; j++)
                    {
                        PalaceMapValue palaceMapValue = new PalaceMapValue();
                        // Placeholder ids follow on from the real count: with 2 real entries, j =
                        // 0 and 1 give 16020003 and 16020004, each with lay_id 0.
                        palaceMapValue.mausoleum_id = 16020001 + num + j;
                        palaceMapValue.lay_id = 0;
                        this.mListData.Add(palaceMapValue);
                    }
                }
                this.mScrollList.DataProvider = this.mListData;
            }
        }

        private void FinishBattleCallBack(object data)
        {
            // Emptying the model's list before the new request means the next reply starts from a
            // clean list.
            this.mModel.AllPalaceMap.Clear();
            this.mModel.RequestOpenPalaceView();
        }

        private void ClickShow()
        {
            LabelScrollPopup.Show(XmlModel.GetLanguage("under_show"), XmlModel.GetLanguage("under_title"), null, true);
        }

        private void OnClickEnter(string type, object data)
        {
            PalaceMapValue palaceMapValue = data as PalaceMapValue;
            // For "BuyEnterPlace" the first model entry with the same mausoleum_id gets is_broken
            // = 1 and its row is refreshed; any other type goes straight to the popup.
            if (type == "BuyEnterPlace")
            {
                for (int i = 0; i < this.mModel.AllPalaceMap.Count; i++)
                {
                    if (this.mModel.AllPalaceMap[i].mausoleum_id == palaceMapValue.mausoleum_id)
                    {
                        this.mModel.AllPalaceMap[i].is_broken = 1;
                        break;
                    }
                }
                this.UpdateList(palaceMapValue.mausoleum_id);
            }

            // The delegate handed to CloudAlert opens UnderBattlePopup for the same entry, with
            // CloseBattleBack as its close handler.
            CloudAlert.Show(delegate
            {
                UnderBattlePopup.Show(palaceMapValue, new EventHandler(this.CloseBattleBack));
            }, false, null, 0.7f);
        }

        private void CloseBattleBack(object data)
        {
            PalaceNpcValue palaceNpcValue = data as PalaceNpcValue;
            // The entry is only marked broken when free_time is zero or more and buy_proc is 0,
            // but the row is refreshed in every case.
            if (palaceNpcValue.free_time >= 0 && palaceNpcValue.buy_proc == 0)
            {
                for (int i = 0; i < this.mModel.AllPalaceMap.Count; i++)
                {
                    if (this.mModel.AllPalaceMap[i].mausoleum_id == palaceNpcValue.mausoleum_id)
                    {
                        this.mModel.AllPalaceMap[i].is_broken = 1;
                        break;
                    }
                }
            }
            this.UpdateList(palaceNpcValue.mausoleum_id);
        }

        /// <summary>
        /// Refreshes only the first row whose mausoleum_id matches; an id with no row changes
        /// nothing.
        /// </summary>
        private void UpdateList(int id)
        {
            for (int i = 0; i < this.mListData.Count; i++)
            {
                if ((this.mListData[i] as PalaceMapValue).mausoleum_id == id)
                {
                    this.mListData.UpdateItem(this.mListData[i]);
                    break;
                }
            }
        }
    }
}
