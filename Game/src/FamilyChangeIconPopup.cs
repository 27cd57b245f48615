/*
 * Lets the player build a family icon from three layered parts, with rows of 36, 12 and 22
 * choices, and returns the choice as a "top,middle,bottom" index string. Show creates or reuses
 * one static instance and gives it the current string and a callback. CommitData splits that
 * string to set the three preview sprites, the count labels and the list contents. OnChangeIcon
 * moves the selection within a row as items are clicked, and OnClickSave joins the three selected
 * indices again. iconTop, iconMiddle and iconBottom hold the current selection and are set only
 * after CommitData has parsed a non-empty iconNum.
 */
using UnityEngine;

public class FamilyChangeIconPopup : UIAutoCommitBehaviour {
   /// <summary>
   /// The one open popup. Show fills it, and Close clears it so that the next Show builds a new
   /// one.
   /// </summary>
   public static FamilyChangeIconPopup mInstance;
   /// <summary>
   /// Callback given to Show. It receives the new icon string when Save is pressed with a changed
   /// choice.
   /// </summary>
   private EventHandler eventHandler;

   public int FamilyLevel;
   /// <summary>
   /// Comma-separated 1-based part indices, top first, for example "5,3,10". CommitData and the
   /// OnFinish methods parse it.
   /// </summary>
   public string iconNum;

   //List
   private UIListContent listTop;
   private UIListContent listMiddle;
   private UIListContent listBottom;

   private UISprite SprTop;
   private UISprite SprMiddle;
   private UISprite SprBottom;

   /// <summary>
   /// Currently selected item of each row. OnChangeIcon moves isSelected from the old item to the
   /// new one, and OnClickSave reads their index values.
   /// </summary>
   private FamilyIconData iconTop;
   private FamilyIconData iconMiddle;
   private FamilyIconData iconBottom;

   private UIButton mBtnSave;
   private UIButton mBtnClose;
   private UILabel mLblSave;
   private UILabel mLblTitle;
   private UILabel mLblIconTitle1;
   private UILabel mLblIconTitle2;
   private UILabel mLblIconTitle3;
   private UILabel mLblIconNum1;
   private UILabel mLblIconNum2;
   private UILabel mLblIconNum3;

   protected override void Start ()
   {
      // Each row's list starts with an empty ListCollection that CommitData fills, and item clicks
      // go to OnChangeIcon.
      listTop = UnityHelper.Get<UIListContent> (this.transform, "Left/Top/ListIcon/List");
      listTop.DataProvider = new ListCollection ();
      listTop.ItemRenderer = AssetManager.LoadAtModule ("FamilyIconPartItemRenderer", "Family");
      listTop.eventHandler = OnChangeIcon;

      listMiddle = UnityHelper.Get<UIListContent> (this.transform, "Left/Middle/ListIcon/List");
      listMiddle.DataProvider = new ListCollection ();
      listMiddle.ItemRenderer = AssetManager.LoadAtModule ("FamilyIconPartItemRenderer", "Family");
      listMiddle.eventHandler = OnChangeIcon;

      listBottom = UnityHelper.Get<UIListContent> (this.transform, "Left/Bottom/ListIcon/List");
      listBottom.DataProvider = new ListCollection ();
      listBottom.ItemRenderer = AssetManager.LoadAtModule ("FamilyIconPartItemRenderer", "Family");
      listBottom.eventHandler = OnChangeIcon;

      // Preview layers. Sprite names are the row number, an underscore and the part index, such as
      // "2_7".
      SprTop = UnityHelper.GetSprite (this.transform, "Right/Icon/Icon1");
      SprMiddle = UnityHelper.GetSprite (this.transform, "Right/Icon/Icon2");
      SprBottom = UnityHelper.GetSprite (this.transform, "Right/Icon/Icon3");

      mBtnSave = UnityHelper.GetButton (this.transform, "Right/Btn_save");
      mBtnClose = UnityHelper.GetButton (this.transform, "Btn_close");
      mLblSave = UnityHelper.GetLabel (this.transform, "Right/Btn_save/Label");
      mLblTitle = UnityHelper.GetLabel (this.transform, "Title");
      mLblIconTitle1 = UnityHelper.GetLabel (this.transform, "Left/Top/Label");
      mLblIconTitle2 = UnityHelper.GetLabel (this.transform, "Left/Middle/Label");
      mLblIconTitle3 = UnityHelper.GetLabel (this.transform, "Left/Bottom/Label");

      mLblIconNum1 = UnityHelper.GetLabel (this.transform, "Left/Top/Num");
      mLblIconNum2 = UnityHelper.GetLabel (this.transform, "Left/Middle/Num");
      mLblIconNum3 = UnityHelper.GetLabel (this.transform, "Left/Bottom/Num");

      mLblSave.text = XmlModel.GetLanguage ("family_save");
      mLblTitle.text = XmlModel.GetLanguage ("family_changeIcon");
      mLblIconTitle1.text = XmlModel.GetLanguage ("family_changeIconTitle1");
      mLblIconTitle2.text = XmlModel.GetLanguage ("family_changeIconTitle2");
      mLblIconTitle3.text = XmlModel.GetLanguage ("family_changeIconTitle3");

      EventDelegate.Add (mBtnSave.onClick, OnClickSave);
      EventDelegate.Add (mBtnClose.onClick, OnClickClose);

      base.Start ();
   }

   private void OnClickSave ()
   {
      AudioManager.PlayButtonSound ();
      // Rebuilds the string in the same format Show received, so an unchanged choice compares
      // equal. With "5,3,10" untouched the strings match and the popup just closes; otherwise the
      // callback gets the new string and the popup stays open.
      string changeIcon = iconTop.index.ToString () + "," + iconMiddle.index.ToString () + "," + iconBottom.index.ToString ();
      if (changeIcon == iconNum)
         Close ();
      else if (eventHandler != null)
         eventHandler (changeIcon);
   }

   private void OnClickClose ()
   {
      AudioManager.PlayCloseSound ();
      Close ();
   }

   protected override void CommitData ()
   {
      // An empty iconNum leaves the sprites, labels and lists untouched, so iconTop and the other
      // two stay null.
      if (iconNum != string.Empty)
      {
         // Expects three numeric parts. Fewer parts throw at the array index, and a non-numeric
         // part throws in int.Parse.
         string[] iconNumArr = iconNum.Split (new char[]{ ',' });
         SprTop.spriteName = "1_" + iconNumArr [0];
         SprMiddle.spriteName = "2_" + iconNumArr [1];
         SprBottom.spriteName = "3_" + iconNumArr [2];

         // Each label shows the selected index over that row's fixed part count, for example
         // "5/36".
         mLblIconNum1.text = iconNumArr [0] + "/36";
         mLblIconNum2.text = iconNumArr [1] + "/12";
         mLblIconNum3.text = iconNumArr [2] + "/22";

         // Each row is filled in two passes. The first pass adds the selected index as a selected
         // item and stores it; the second adds every other index in ascending order, so the
         // current part comes first. For "5,3,10" the top list becomes 5, 1, 2, 3, 4, 6 … 36. An
         // index outside 1 to 36 adds no selected item and leaves iconTop null.
         for (int i = 1; i <= 36; i++)
         {
            if (i == int.Parse (iconNumArr [0]))
            {
               FamilyIconData iconData = new FamilyIconData ();
               iconData.pos = 1;
               iconData.index = int.Parse (iconNumArr [0]);
               iconData.isSelected = true;
               iconTop = iconData;
               listTop.DataProvider.Add (iconData);
            }
         }

         for (int i = 1; i <= 36; i++)
         {
            if (i != int.Parse (iconNumArr [0]))
            {
               FamilyIconData iconData = new FamilyIconData ();
               iconData.pos = 1;
               iconData.index = i;
               listTop.DataProvider.Add (iconData);
            }
         }

         // Same two passes for the middle row, with indices 1 to 12 and pos 2.
         for (int i = 1; i <= 12; i++)
         {
            if (i == int.Parse (iconNumArr [1]))
            {
               FamilyIconData iconData = new FamilyIconData ();
               iconData.pos = 2;
               iconData.index = int.Parse (iconNumArr [1]);
               iconData.isSelected = true;
               iconMiddle = iconData;
               listMiddle.DataProvider.Add (iconData);
            }
         }

         for (int i = 1; i <= 12; i++)
         {
            if (i != int.Parse (iconNumArr [1]))
            {
               FamilyIconData iconData = new FamilyIconData ();
               iconData.pos = 2;
               iconData.index = i;
               listMiddle.DataProvider.Add (iconData);
            }
         }

         // Same two passes for the bottom row, with indices 1 to 22 and pos 3.
         for (int i = 1; i <= 22; i++)
         {
            if (i == int.Parse (iconNumArr [2]))
            {
               FamilyIconData iconData = new FamilyIconData ();
               iconData.pos = 3;
               iconData.index = int.Parse (iconNumArr [2]);
               iconData.isSelected = true;
               iconBottom = iconData;
               listBottom.DataProvider.Add (iconData);
            }
         }

         for (int i = 1; i <= 22; i++)
         {
            if (i != int.Parse (iconNumArr [2]))
            {
               FamilyIconData iconData = new FamilyIconData ();
               iconData.pos = 3;
               iconData.index = i;
               listBottom.DataProvider.Add (iconData);
            }
         }


      }
   }

   /// <summary>
   /// Handles item clicks for all three lists. The clicked item's pos, 1 to 3, picks the row, and
   /// any other pos is ignored. The old item is deselected and redrawn before the new one is
   /// selected and redrawn. Clicking the item that is already selected sets it false and then true,
   /// so it stays selected. Clicking middle index 7 sets the sprite to "2_7" and the label to
   /// "7/12".
   /// </summary>
   private void OnChangeIcon (string type, object data)
   {
      FamilyIconData iconData = data as FamilyIconData;
      switch (iconData.pos)
      {
         case 1:
         {
            iconTop.isSelected = false;
            listTop.DataProvider.UpdateItem (iconTop);
            iconData.isSelected = true;
            listTop.DataProvider.UpdateItem (iconData);
            iconTop = iconData;
            SprTop.spriteName = "1_" + iconData.index.ToString ();
            mLblIconNum1.text = iconData.index.ToString () + "/36";
         }
            break;
         case 2:
         {
            iconMiddle.isSelected = false;
            listMiddle.DataProvider.UpdateItem (iconMiddle);
            iconData.isSelected = true;
            listMiddle.DataProvider.UpdateItem (iconData);
            iconMiddle = iconData;
            SprMiddle.spriteName = "2_" + iconData.index.ToString ();
            mLblIconNum2.text = iconData.index.ToString () + "/12";
         }
            break;
         case 3:
         {
            iconBottom.isSelected = false;
            listBottom.DataProvider.UpdateItem (iconBottom);
            iconData.isSelected = true;
            listBottom.DataProvider.UpdateItem (iconData);
            iconBottom = iconData;
            SprBottom.spriteName = "3_" + iconData.index.ToString ();
            mLblIconNum3.text = iconData.index.ToString () + "/22";
         }
            break;
      }
   }

   /// <summary>
   /// Scrolls the top list so that a selected part beyond the fourth comes into view. The panel
   /// springs to x = (index − 4) × −110 − 166, so index 10 gives −826. Indices 1 to 4 do not
   /// scroll.
   /// </summary>
   private void OnFinishTopList ()
   {
      if (iconNum != string.Empty)
      {
         string[] iconNumArr = iconNum.Split (new char[]{ ',' });
         if (int.Parse (iconNumArr [0]) > 4)
         {
            var iNum = int.Parse (iconNumArr [0]);
            Vector3 pos = new Vector3 ((iNum - 4) * -110f - 166f, 0);
            SpringPanel.Begin (listTop.transform.parent.GetComponent<UIScrollView> ().panel.cachedGameObject, pos, 1f);
         }

      }
   }

   /// <summary>
   /// Same scroll rule for the middle list, using the second index.
   /// </summary>
   private void OnFinishMiddleList ()
   {
      if (iconNum != string.Empty)
      {
         string[] iconNumArr = iconNum.Split (new char[]{ ',' });
         if (int.Parse (iconNumArr [1]) > 4)
         {
            var iNum = int.Parse (iconNumArr [1]);
            Vector3 pos = new Vector3 ((iNum - 4) * -110f -166f, 0);
            SpringPanel.Begin (listMiddle.transform.parent.GetComponent<UIScrollView> ().panel.cachedGameObject, pos, 1f);
         }
      }
   }

   /// <summary>
   /// Same scroll rule for the bottom list, using the third index.
   /// </summary>
   private void OnFinishBottomList ()
   {      
      if (iconNum != string.Empty)
      {
         string[] iconNumArr = iconNum.Split (new char[]{ ',' });
         if (int.Parse (iconNumArr [2]) > 4)
         {
            var iNum = int.Parse (iconNumArr [2]);
            Vector3 pos = new Vector3 ((iNum - 4) * -110f - 166f, 0);
            SpringPanel.Begin (listBottom.transform.parent.GetComponent<UIScrollView> ().panel.cachedGameObject, pos, 1f);
         }
      }
   }


   /// <summary>
   /// Registers the popup with PopupManager under the optional parent. It runs when Show creates
   /// the instance.
   /// </summary>
   private void Open (Transform parent = null)
   {
      PopupManager.AddPopup (gameObject, true, true, parent);
   }

   /// <summary>
   /// Drops the callback and the static instance before removal, so a later Show creates a new
   /// popup instead of reusing this one.
   /// </summary>
   private void Close ()
   {
      eventHandler = null;
      mInstance = null;
      PopupManager.RemovePopup (gameObject, true);
   }

   /// <summary>
   /// Creates the popup from the Family module prefab on first use. Later calls reuse the open
   /// instance and only replace the icon string, level and callback before InvalidNow.
   /// </summary>
   public static void Show (string iconNumArr, int FamilyLevel, EventHandler handler = null, Transform parent = null)
   {
      if (mInstance == null)
      {
         GameObject prefab = AssetManager.LoadAtModule ("FamilyChangeIconPopup", "Family");
         GameObject go = GameObject.Instantiate (prefab) as GameObject;
         mInstance = go.GetComponent<FamilyChangeIconPopup> ();
         mInstance.Open (parent);
      }
      mInstance.iconNum = iconNumArr;
      mInstance.FamilyLevel = FamilyLevel;
      mInstance.eventHandler = handler;
      mInstance.InvalidNow ();
   }

   /// <summary>
   /// Does nothing when no popup is open.
   /// </summary>
   public static void Hide ()
   {
      if (mInstance != null)
      {
         mInstance.Close ();
      }
   }

   protected void OnDestroy ()
   {
   }

}
