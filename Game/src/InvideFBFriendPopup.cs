/*
 * Lets the player pick friends from a tiled list and send them an invite code. Show instantiates
 * the prefab, adds it as a popup and hands over the code through setInvideCode. Start then creates
 * the selection dictionary, labels the window, sets up the list renderer and buttons, and fills
 * the list with a fixed set of nine names. Item clicks record selections through OnClickItem, and
 * OnSendInvide reads them back.
 */
using UnityEngine;
using System.Collections.Generic;
public class InvideFBFriendPopup : UIAutoCommitBehaviour
{
    private UIListLayoutTiled mFriendList;

    /// <summary>
    /// Maps each friend name to its latest selected flag. It exists only once Start has run. Names
    /// that were never clicked are absent and count as unselected.
    /// </summary>
    protected Dictionary<string, bool> mFriendNameList;

    

    private string mInvideCode; 

    public static void Show(Transform parent, string code)
    {
        GameObject obj = AssetManager.LoadAtModule("InvideFBFriendPopup", "Setting/Part");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        InvideFBFriendPopup bindController = go.GetComponent<InvideFBFriendPopup>();
        PopupManager.AddPopup(go, hasAction: false, parent: parent);

        bindController.setInvideCode(code);
    }

    /// <summary>
    /// 设置好友邀请码
    /// </summary>
    /// <param name="code"></param>
    public void setInvideCode(string code)
    {
        mInvideCode = code;
    }

    #region Mono
    protected override void Start()
    {
        mFriendNameList = new Dictionary<string, bool>();
        UILabel title = UnityHelper.GetLabel(transform, "background/lbTitle");
        title.text = XmlModel.GetLanguage("invide_invideFBTitle");

        UILabel lbSend = UnityHelper.GetLabel(transform, "background/btnSendInvide/lbTitle");
        lbSend.text = XmlModel.GetLanguage("invide_sendinvide");

        mFriendList = UnityHelper.Get<UIListLayoutTiled>(transform, "background/FriendView/listContent");
        mFriendList.ItemRenderer = AssetManager.LoadAtModule("FriendItemRender", "Setting/Item");
        mFriendList.EventHandler = OnClickItem;

        UIButton closeBtn = UnityHelper.GetButton(transform, "background/lbTitle");
        EventDelegate.Add(closeBtn.onClick, new EventDelegate.Callback(OnClose));

        UIButton sendInvideBtn = UnityHelper.GetButton(transform, "background/btnSendInvide");
        EventDelegate.Add(sendInvideBtn.onClick, new EventDelegate.Callback(OnSendInvide));

        string[] friends = {"1","2","3","4","5","6","7","8","9",};
        ShowFBFriends(friends);
        base.Start();
    }
        
    public void OnClose()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// Only the Select event is handled, and its payload must be an FBFriendValue. The key check
    /// matters because Dictionary.Add throws on a duplicate key. With the check, clicking the same
    /// friend twice just overwrites the flag: true then false leaves false.
    /// </summary>
    private void OnClickItem(string type, System.Object obj)
    {
        if (type == "Select")
        {
            AudioManager.PlayButtonSound();

            FBFriendValue _v = obj as FBFriendValue;
            if (mFriendNameList.ContainsKey(_v.name))
            {
                mFriendNameList[_v.name] = _v.isSelect;
            }
            else
            {
                mFriendNameList.Add(_v.name, _v.isSelect);
            }
         }
      }

      /// <summary>
      /// Walks every recorded friend and acts only on those flagged true. The empty-code check sits
      /// inside the loop, so with no code and three friends selected the alert is raised three
      /// times. With no friend selected, nothing happens at all.
      /// </summary>
      public void OnSendInvide()
      {
          AudioManager.PlayButtonSound();
          foreach (KeyValuePair<string, bool> _keyValue in mFriendNameList)
          {
              if (_keyValue.Value)
              {
                  if (!mInvideCode.Equals(string.Empty))
                  {
                      Logger.Log("send code to " + _keyValue.Key + ",code : " + mInvideCode);
                  }else
                  {
                      LabelAlert.Show(XmlModel.GetLanguage("invide_sendinvidetip"));
                  }

              }
          }
      }

    /// <summary>
    /// Each string becomes one list entry. The collection replaces the list's data before
    /// InvalidAnimateNow(1) is called.
    /// </summary>
    private void ShowFBFriends(string[] strings)
    {
        ListCollection collection = new ListCollection();
        foreach (var str in strings)
        {
            collection.Add(str);
        }
        mFriendList.DataProvider = collection;
        mFriendList.InvalidAnimateNow(1);
    }
	#endregion
}
