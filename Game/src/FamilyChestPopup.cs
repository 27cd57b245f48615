/*
 * Shows the family chest screen: the player's own chests are listed on the right. The left panel
 * shows the shared big chest's level, experience, key progress, chest limit and remaining share
 * count. Item renderers report taps through Handler, which asks FamilyModel to open or delete a
 * chest. The model's success notices then update the list in place, play the reward and key-fly
 * animations, and refresh the left panel through SetBigBoxData. A GlobalModel "GET_A_FAMILY_CHEST"
 * notice requests a new chest list, or defers the rebuild while a reward request is running.
 * Observers are added in Start and removed in OnClickClose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FamilyChestPopup : Popup {
   private static FamilyChestPopup mInstance;
   UIListContent mListContent;
   GameObject mGoLeft;
   UILabel mLblTips;
   UIButton mBtnDeleteAll;

   UILabel mLblChestLv;
   UILabel mLblChestExp;
   UIProgressBar mProgressBarChestExp;
   UILabel mLblChestKeyNum;
   UIProgressBar mProgressBarChestKey;
   UILabel mLbLChestNumberTitle;
   UILabel mLbLChestNumberValue;
   UILabel mLbLChestGetTitle;
   UILabel mLbLChestGetValue;

   UILabel mLblChestName;
   UISprite mSprChest;
   UISprite mSprChestBoard;
   UISprite mSprChestBg;

   UISprite mSprSmallChest;

   UILabel mLblNullTips;

   UIAnimation mAnimation;

   GameObject mGoKeyFly;

   GameObject mGoScrollView;

   GameObject mGoKey;

   /// <summary>
   /// Box list given to Show or UpdateData. CommitData rebuilds only when it is set.
   /// </summary>
   PresultFamilyBoxListValue mData;
   /// <summary>
   /// Collection reused as the list's DataProvider. It is cleared and refilled on every rebuild.
   /// </summary>
   ListCollection mBoxListCollection;
   FamilyModel mModel;

   /// <summary>
   /// Rewards of the last opened chest and their start positions, one entry of each per reward,
   /// passed to RewardAnimationPopup.
   /// </summary>
   List<CommonRewardValue> mListReward;
   List<Vector3> mListPos;

   GlobalModel mGlobalModel;

   int mBigBoxLevel;
   /// <summary>
   /// Set when a chest notice arrives during a reward request. It makes the reward handling rebuild
   /// the whole list instead of updating one row.
   /// </summary>
   bool mIsNeedUpdateBox;
   /// <summary>
   /// True while a key won from a chest flies to the key bar. SetBigBoxData leaves the key bar
   /// alone until the flight completes.
   /// </summary>
   bool mIsHasKey;
   int mBoxIndex;

   /// <summary>
   /// Position last reported by an item renderer. Rewards and the flying key start there.
   /// </summary>
   Vector3 mWorldPos;

   /// <summary>
   /// Item shown on the flying key. It is loaded by the same id 33 that marks a key reward.
   /// </summary>
   XmlEquip mRewardKey;

   Vector3 DefaultSpeed = new Vector3 (1.5f, 0.75f);

   /// <summary>
   /// Kind of the last chest notice. "bigbox" adds the chest animation when the deferred rebuild
   /// runs.
   /// </summary>
   string mUpdateBoxType = string.Empty;

   protected override void Start ()
   {
      mModel = ModelManager.GetModel<FamilyModel> ();
      mModel.AddObserver ("GET_FAMILY_BOX_REWARD_SUCCEED", OnGetFamilyBoxRewardSucceed);
      mModel.AddObserver ("GET_DELETE_FAMILY_BOX_SUCCEED", OnDeleteFamilyBoxSucceed);

      mGlobalModel = ModelManager.GetModel<GlobalModel> ();
      mGlobalModel.AddObserver ("GET_A_FAMILY_CHEST", OnGetAFamilyChest);
      mGoLeft = UnityHelper.GetObject (transform, "Left");
      mLblTips = UnityHelper.GetLabel (mGoLeft, "ChestBody/Tips");
      mLblTips.text = XmlModel.GetLanguage ("family_chest_tips");
      mBtnDeleteAll = UnityHelper.GetButton (mGoLeft, "ChestDelete");
      UnityHelper.GetLabel (mBtnDeleteAll, "Label").text = XmlModel.GetLanguage ("family_qunabushanchu");

      UnityHelper.GetLabel (transform, "Top/Title/Label").text = XmlModel.GetLanguage ("family_control_8");
      mLblChestLv = UnityHelper.GetLabel (mGoLeft, "ChestExp/ProgressBar/Level");
      mLblChestExp = UnityHelper.GetLabel (mGoLeft, "ChestExp/ProgressBar/Exp");
      mProgressBarChestExp = UnityHelper.Get<UIProgressBar> (mGoLeft, "ChestExp/ProgressBar");

      mLblChestKeyNum = UnityHelper.GetLabel (mGoLeft, "ChestBody/KeyProgressBar/Label");
      mProgressBarChestKey = UnityHelper.Get<UIProgressBar> (mGoLeft, "ChestBody/KeyProgressBar");

      mLbLChestNumberTitle = UnityHelper.GetLabel (mGoLeft, "ChestMax/Title");
      mLbLChestNumberTitle.text = XmlModel.GetLanguage ("family_baoxiangshangxian");
      mLbLChestNumberValue = UnityHelper.GetLabel (mGoLeft, "ChestMax/Number");

      mLbLChestGetTitle = UnityHelper.GetLabel (mGoLeft, "ChestGet/Title");
      mLbLChestGetTitle.text = XmlModel.GetLanguage ("family_gongxiancishu");
      mLbLChestGetValue = UnityHelper.GetLabel (mGoLeft, "ChestGet/Number");

      mLblChestName = UnityHelper.GetLabel (mGoLeft, "ChestBody/Title/Label");
      mSprChest = UnityHelper.GetSprite (mGoLeft, "ChestBody/Chest");
      mSprChestBoard = UnityHelper.GetSprite (mGoLeft, "ChestBody/Chest/Board");
      mSprChestBg = UnityHelper.GetSprite (mGoLeft, "ChestBody/Chest/Bg");

      mSprSmallChest = UnityHelper.GetSprite (mGoLeft, "ChestExp/Icon");

      mGoKey = UnityHelper.GetObject (transform, "Left/ChestBody/KeyProgressBar/Icon");

      mLblNullTips = UnityHelper.GetLabel (transform, "Right/NullTips");
      mLblNullTips.text = XmlModel.GetLanguage ("family_zanwubaoxiang");

      mAnimation = UnityHelper.Get<UIAnimation> (transform, "Left/Animation");

      mListContent = UnityHelper.Get<UIListContent> (transform, "Right/ScrollView/ListContent");
      mListContent.ItemRenderer = AssetManager.LoadAtModule ("FamilyChestItemRenderer", "Family");
      mListContent.eventHandler = Handler;

      mGoKeyFly = UnityHelper.GetObject (transform, "KeyFly");
      mGoScrollView = UnityHelper.GetObject (transform, "Right/ScrollView");

      EventDelegate.Add (UnityHelper.GetButton (transform, "Top/Question").onClick, OnClickQuestion);
      EventDelegate.Add (UnityHelper.GetButton (transform, "Top/Close").onClick, OnClickClose);
      EventDelegate.Add (mBtnDeleteAll.onClick, OnClickDeleteAll);

      mBoxListCollection = new ListCollection ();

      mListReward = new List<CommonRewardValue> ();
      mListPos = new List<Vector3> ();

      mRewardKey = XmlModel.Get<XmlEquip> (33);
      // Draws data handed to Show before Start ran, now that the widgets above are found. With no
      // data it does nothing.
      CommitData ();
      base.Start ();
   }

   /// <summary>
   /// Handles events from chest item renderers. GetSelfChestReward sets IsGettingReward before the
   /// request, so a chest notice that arrives meanwhile is deferred. HideSelfChest animates out the
   /// first row with that id whose ctype is 1.
   /// </summary>
   private void Handler (string type, object data)
   {
      if (type == "MarkWorldPosition")
      {
         mWorldPos = (Vector3)data;
      }
      else if (type == "GetSelfChestReward")
      {
         mModel.IsGettingReward = true;
         int keyId = (int)data;
         mModel.DoGetFamilyBoxReward (keyId);
      }
      else if (type == "DeleteSelfChest")
      {
         int boxId = (int)data;
         mModel.DoDeleteFamilyBox (boxId, 0);
      }
      else if (type == "HideSelfChest")
      {
         int boxId = (int)data;
         foreach (AllUserBoxValue vo in mListContent.DataProvider)
         {
            if (vo.id == boxId && vo.ctype == 1)
            {
               mListContent.RemoveAnimate (vo, 0.2f, 1);
               break;
            }
         }
      }
   }

   /// <summary>
   /// Handles a successful chest opening for the given box id. The model's open_chest text is a
   /// '|'-separated list of bid_id_num triples, so "33_1_2|5_10_100" gives two rewards. The first
   /// of those has bid 33, which also sets mIsHasKey. Every reward starts at mWorldPos. Without a
   /// pending rebuild, the matching row is set to ctype 0 and mtime 0, given the opened rewards and
   /// redrawn. IsGettingReward is cleared at the end.
   /// </summary>
   private void OnGetFamilyBoxRewardSucceed (object data)
   {
      int id = (int)data;
      mListReward.Clear ();
      mListPos.Clear ();
      mIsHasKey = false;
      mBoxIndex = 0;

      for (int i = 0; i < mListContent.DataProvider.Count; i++)
      {
         if ((mListContent.DataProvider [i] as AllUserBoxValue).id == id)
         {
            mBoxIndex = i;
            break;
         }
      }

      for (int j = 0; j < mModel.FamilyBoxListValue.listvo.boxlist.Length; j++)
      {
         if (mModel.FamilyBoxListValue.listvo.boxlist [j].id == id)
         {
            string[] openRewards = mModel.FamilyBoxListValue.listvo.boxlist [j].open_chest.Split (new char[]{ '|' });

            foreach (string a in openRewards)
            {
               string p = a;
               string[] r = p.Split (new char[]{ '_' });
               CommonRewardValue value = new CommonRewardValue ();
               value.bid = int.Parse (r [0]);
               value.id = int.Parse (r [1]);
               value.num = int.Parse (r [2]);

               mListPos.Add (mWorldPos);
               mListReward.Add (value);

               if (value.bid == 33)
               {
                  mIsHasKey = true;
               }
            }

            RewardAnimationPopup.Show (mListReward, mListPos);
            // Called directly, just after the reward animation starts, to launch the key flight
            // and run any deferred list rebuild.
            OnCloseRewardPopup ();
            if (!mIsNeedUpdateBox)
            {
               foreach (AllUserBoxValue vo in mListContent.DataProvider)
               {
                  if (vo.id == id)
                  {
                     vo.ctype = 0;
                     vo.mtime = 0;
                     vo.open_chest = mModel.FamilyBoxListValue.listvo.boxlist [j].open_chest;
                     mListContent.DataProvider.UpdateItem (vo);
                     break;
                  }
               }	
               break;
            }
         }
      }
      // When a rebuild ran, UpdateBoxList has already refreshed the left panel.
      if (!mIsNeedUpdateBox)
      {
         SetBigBoxData (mModel.FamilyBoxListValue);
      }
      mModel.IsGettingReward = false;
   }

   /// <summary>
   /// Starts the key flight when the opened chest held a key. A mini reward item is created under
   /// KeyFly at the chest's position and moved to the key icon. On "Complete" it is destroyed,
   /// mIsHasKey is cleared, and the key bar is redrawn from the model. Then, if a chest notice was
   /// deferred, the list is rebuilt. A "bigbox" notice also turns the animation on, plays it, and
   /// hides it when it finishes.
   /// </summary>
   private void OnCloseRewardPopup (object data = null)
   {
      if (mIsHasKey)
      {
         GameObject itemrender = GameObject.Instantiate (
                                    AssetManager.LoadAtModule ("RewardMiniItemRenderer", "Controls")) as GameObject;
         itemrender.transform.parent = mGoKeyFly.transform;
         itemrender.transform.localScale = Vector3.one;
         itemrender.transform.position = mWorldPos;

         UIRewardMiniItemRenderer render = itemrender.AddComponent<UIRewardMiniItemRenderer> ();
         render.Data = mRewardKey;
         render.Move (mGoKey.transform.position, DefaultSpeed, (a, b) =>
         {
            if ("Complete" == a)
            {
               mIsHasKey = false;
               Destroy (itemrender);
               var boxOpen = XmlModel.Get<XmlBigBoxOpen> (mModel.FamilyBoxListValue.listvo.box_lv);
               mLblChestKeyNum.text = mModel.FamilyBoxListValue.listvo.box_exp + "/" + boxOpen.key_count;
               mProgressBarChestKey.value = mModel.FamilyBoxListValue.listvo.box_exp / (float)boxOpen.key_count;
            }

         });
      }

      if (mIsNeedUpdateBox)
      {
         if (mUpdateBoxType == "bigbox")
         {
            UpdateBoxList ();

            mAnimation.gameObject.SetActive (true);
            mAnimation.Play ();
            mAnimation.onFinished = () =>
            {
               mAnimation.gameObject.SetActive (false);
            };

         }
         else
         {
            UpdateBoxList ();
         }

      }
   }

   /// <summary>
   /// Rebuilds the list from the model's current box list, sorted with ChestComparer. It clears the
   /// deferred flag and refreshes the left panel.
   /// </summary>
   private void UpdateBoxList ()
   {
      mBoxListCollection.Clear ();
      if (mModel.FamilyBoxListValue.listvo != null)
      {
         foreach (AllUserBoxValue vo in mModel.FamilyBoxListValue.listvo.boxlist)
         {
            mBoxListCollection.Add (vo);
         }
      }
      mIsNeedUpdateBox = false;
      mBoxListCollection.Sort (ChestComparer.Instance);
      mListContent.DataProvider = mBoxListCollection;
      SetBigBoxData (mModel.FamilyBoxListValue);
   }

   /// <summary>
   /// id is the deleted box, or 0 after delete-all. A single delete animates that row out;
   /// delete-all refills the collection from the model's list. Both then refresh the left panel.
   /// </summary>
   private void OnDeleteFamilyBoxSucceed (object data)
   {
      int id = (int)data;
      if (id != 0)
      {
         LabelAlert.Show (XmlModel.GetLanguage ("family_shanchuchenggong"), null, 1.5f, 888);
         foreach (AllUserBoxValue vo in mListContent.DataProvider)
         {
            if (vo.id == id)
            {
               mListContent.RemoveAnimate (vo, 0.2f, 1);
               break;
            }
         }
      }
      else
      {
         LabelAlert.Show (XmlModel.GetLanguage ("family_quanbushanchuchenggong"), null, 1.5f, 888);
         mBoxListCollection.Clear ();
         if (mModel.FamilyBoxListValue.listvo.boxlist != null)
         {
            foreach (AllUserBoxValue vo in mModel.FamilyBoxListValue.listvo.boxlist)
            {
               mBoxListCollection.Add (vo);
            }
            mListContent.DataProvider = mBoxListCollection;
         }
      }
      SetBigBoxData (mModel.FamilyBoxListValue);
   }

   /// <summary>
   /// Stores the notice's string form as mUpdateBoxType. The list is requested now unless a reward
   /// request is running; in that case the rebuild waits for OnGetFamilyBoxRewardSucceed.
   /// </summary>
   private void OnGetAFamilyChest (object data)
   {
      string type = data.ToString ();
      mUpdateBoxType = type;
      if (!mModel.IsGettingReward)
      {
         mModel.DoGetFamilyBoxList ();
      }
      else
      {
         mIsNeedUpdateBox = true;
      }
   }

   /// <summary>
   /// Copies the data from Show or UpdateData into the sorted collection and redraws the left
   /// panel. A null boxlist gives an empty list.
   /// </summary>
   protected override void CommitData ()
   {
      if (mData != null)
      {
         mBoxListCollection.Clear ();
         if (mData.listvo.boxlist != null)
         {
            foreach (AllUserBoxValue vo in mData.listvo.boxlist)
            {
               mBoxListCollection.Add (vo);
            }
         }
         SetBigBoxData (mData);
         mBoxListCollection.Sort (ChestComparer.Instance);
         mListContent.DataProvider = mBoxListCollection;
      }
   }

   /// <summary>
   /// Fills the left panel from the big chest values, looking up the upgrade and open settings by
   /// gift_lv and box_lv. The share label shows how many shares remain: green while some are left,
   /// and red with NGUI colour tags once they are used up. max_share 5 and cur_share 2 give a green
   /// "3/5"; cur_share 5 gives a red "0/5". The key bar is skipped while a key is flying, and the
   /// empty-list tip follows mBoxListCollection's count.
   /// </summary>
   private void SetBigBoxData (PresultFamilyBoxListValue val)
   {
      var boxUpgrade = XmlModel.Get<XmlBigBoxUpgrade> (val.listvo.gift_lv);
      var boxOpen = XmlModel.Get<XmlBigBoxOpen> (val.listvo.box_lv);
      mLblChestLv.text = string.Format (XmlModel.GetLanguage ("com_lv"), val.listvo.gift_lv);
      mLblChestExp.text = val.listvo.gift_exp + "/" + boxUpgrade.exp;

      mLbLChestNumberValue.text = val.listvo.cur_num + "/" + val.listvo.max_num;
      string colorStr = (val.listvo.cur_share >= val.listvo.max_share) ? "[ff0000]" : "[00ff00]";
      mLbLChestGetValue.text = colorStr + (val.listvo.max_share - val.listvo.cur_share) + "/" + val.listvo.max_share;

      mLblChestName.text = ColorConfig.GetColorStr (boxOpen.bquality_id) + boxOpen.box_name;
      mSprChest.spriteName = "bigBox";
      mSprChestBoard.spriteName = "item_" + boxOpen.bquality_id;
      mSprChestBg.spriteName = "bg_" + boxOpen.bquality_id;
      // The float cast makes exp 30 of 120 give 0.25 rather than integer 0.
      mProgressBarChestExp.value = (float)val.listvo.gift_exp / boxUpgrade.exp;

      if (!mIsHasKey)
      {
         mLblChestKeyNum.text = val.listvo.box_exp + "/" + boxOpen.key_count;
         mProgressBarChestKey.value = (float)val.listvo.box_exp / boxOpen.key_count;
      }
      mLblNullTips.gameObject.SetActive (mBoxListCollection.Count <= 0);
   }

   /// <summary>
   /// Delete-all is sent only when some row has ctype 0, the value the reward handler writes after
   /// opening. Otherwise a tip is shown and nothing is requested.
   /// </summary>
   private void OnClickDeleteAll ()
   {
      bool delAble = false;
      foreach (AllUserBoxValue vo in mListContent.DataProvider)
      {
         if (vo.ctype == 0)
         {
            delAble = true;
            break;
         }
      }

      if (!delAble)
      {
         LabelAlert.Show (XmlModel.GetLanguage ("family_meiyoukeshanchudebaoxiang"), null, 1.5f, 888);
         return;
      }

      // Box id 0 with a second argument of 1 asks for the delete-all form. Handler's single delete
      // passes the id with 0.
      mModel.DoDeleteFamilyBox (0, 1);
   }

   private void OnClickQuestion ()
   {
      LabelScrollPopup.Show (XmlModel.GetLanguage ("family_baoxianggongnengtishi"), XmlModel.GetLanguage ("com_tips"));
   }

   /// <summary>
   /// Removes all three observers before closing, so model notices no longer reach this popup. It
   /// also clears the static instance so that Show creates a new one.
   /// </summary>
   private void OnClickClose ()
   {
      if (mModel != null)
      {
         mModel.RemoveObserver ("GET_FAMILY_BOX_REWARD_SUCCEED", OnGetFamilyBoxRewardSucceed);
         mModel.RemoveObserver ("GET_DELETE_FAMILY_BOX_SUCCEED", OnDeleteFamilyBoxSucceed);
         mModel = null;
      }
      if (mGlobalModel != null)
      {
         mGlobalModel.RemoveObserver ("GET_A_FAMILY_CHEST", OnGetAFamilyChest);
      }
      mInstance = null;
      PopupManager.RemovePopup (gameObject, true);

   }

   /// <summary>
   /// Creates the popup from the Family module prefab on first use and places it at the parent's
   /// origin at unit scale. It then stores the data and calls InvalidNow on the current instance.
   /// </summary>
   public static void Show (PresultFamilyBoxListValue data, Transform parent = null)
   {
      if (mInstance == null)
      {
         GameObject prefab = AssetManager.LoadAtModule ("FamilyChestPopup", "Family");
         GameObject go = GameObject.Instantiate (prefab) as GameObject;
         PopupManager.AddPopup (go, true, true, parent);
         go.transform.localPosition = Vector3.zero;
         go.transform.localScale = Vector3.one;
         mInstance = go.GetComponent<FamilyChestPopup> ();
      }
      mInstance.mData = data;
      mInstance.InvalidNow ();
   }

   /// <summary>
   /// True while an instance exists, until OnClickClose clears it.
   /// </summary>
   public static bool IsShowing
   {
      get
      {
         if (mInstance != null)
            return true;
         return false;
      }
   }

   /// <summary>
   /// Replaces the data and redraws at once. mInstance is used without a check, so this needs an
   /// open popup, which IsShowing reports.
   /// </summary>
   public static void UpdateData (PresultFamilyBoxListValue data)
   {
      mInstance.mData = data;
      mInstance.CommitData ();
   }
   
}
