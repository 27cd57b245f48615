/*
 * Shows every XmlGuildSetLan row as a single-choice list and marks the row whose seq_num matches
 * the id passed to Show. On Confirm it passes the chosen row to the caller's handler under
 * "ChangeLan" and removes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyChangeLanPopup : Popup {
   private static FamilyChangeLanPopup mInstance;
   UIListContent mListContent;
   List<XmlGuildSetLan> mXmls;
   TypeEventHandler mHandler;
   /// <summary>
   /// The chosen row. It starts as an empty FamilyLanListData and is replaced by CommitData or by a
   /// click.
   /// </summary>
   FamilyLanListData mSelected;
   int mSelectedId;

   protected override void Start ()
   {
      UnityHelper.GetLabel (transform, "Title/Label").text = XmlModel.GetLanguage ("family_xuanzeyuyan");
      UnityHelper.GetLabel (transform, "Confirm/Label").text = XmlModel.GetLanguage ("com_confirm");
      EventDelegate.Add (UnityHelper.GetButton (transform, "Confirm").onClick, OnClickConfirm);

      mListContent = UnityHelper.Get<UIListContent> (transform, "ScrollView/ListContent");
      mListContent.ItemRenderer = AssetManager.LoadAtModule ("FamilyChangeLanItemRender", "Family");
      mListContent.eventHandler = Handler;

      mXmls = XmlModel.GetAll<XmlGuildSetLan> ();
      mSelected = new FamilyLanListData ();

      base.Start ();
   }

   /// <summary>
   /// Acts only on "OnSelectLan". Every row is cleared, set again if its seq_num matches the
   /// clicked row, and redrawn, so only rows with the clicked seq_num stay selected.
   /// </summary>
   private void Handler (string name, object data)
   {
      if (name == "OnSelectLan")
      {
         FamilyLanListData selectData = data as FamilyLanListData;
         foreach (FamilyLanListData listData in mListContent.DataProvider)
         {
            if (listData.isSelected)
            {
               listData.isSelected = false;
            }
            if (listData.xml.seq_num == selectData.xml.seq_num)
            {
               listData.isSelected = true;
               mSelected = listData;
            }
            mListContent.DataProvider.UpdateItem (listData);
         }

      }
   }
   void OnClickConfirm ()
   {
      if (mHandler != null)
      {
         mHandler ("ChangeLan", mSelected.xml);
      }
      PopupManager.RemovePopup (gameObject, true);
   }

   protected override void CommitData ()
   {
      ListCollection datas = new ListCollection ();
      for (int i = 0; i < mXmls.Count; i++)
      {
         FamilyLanListData data = new FamilyLanListData ();
         // isLast is true only for the final row. isSelected follows the id from Show, so an id
         // that matches no row leaves mSelected as it was.
         data.isLast = i == mXmls.Count - 1;
         data.xml = mXmls [i];
         data.isSelected = mXmls [i].seq_num == mSelectedId;
         if (data.isSelected)
         {
            mSelected = data;
         }
         datas.Add (data);
      }
      mListContent.DataProvider = datas;
   }

   /// <summary>
   /// Reuses the open instance when there is one. The handler and the id are set before InvalidNow.
   /// </summary>
   public static void Show (int selectedId, TypeEventHandler handler)
   {
      if (mInstance == null)
      {
         var prefab = AssetManager.LoadAtModule ("FamilyChangeLanPopup", "Family");
         var go = Instantiate (prefab) as GameObject;
         PopupManager.AddPopup (go, true);
         mInstance = go.GetComponent<FamilyChangeLanPopup> ();
      }
      mInstance.mHandler = handler;
      mInstance.mSelectedId = selectedId;
      mInstance.InvalidNow ();
   }

}
