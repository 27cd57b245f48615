/*
 * Shows a tiled list of friend names, records which ones the user selects, and on send logs the
 * invite code once for each selected name. Start creates the selection dictionary, wires the
 * list's renderer, item handler and buttons, then fills the list from a fixed array of names.
 * setInvideCode stores the code that OnSendInvide reads later. Selection changes arrive as item
 * events and are stored by name, so the dictionary holds only names the user has clicked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary {
    class LInvideFBFriendPopup : LSharpBehaviour {
        private UIListLayoutTiled mFriendList;

        /// <summary>
        /// Maps a friend name to its last reported selection. A deselected name stays in the map
        /// with false instead of being removed, which is why OnSendInvide checks each value.
        /// </summary>
        protected Dictionary<string , bool> mFriendNameList;

        private string mInvideCode;
        /// <summary>
        /// Takes the code as object; a non-string argument becomes null through the as cast, and
        /// OnSendInvide treats that like a missing code.
        /// </summary>
        public void setInvideCode(object obj) {
            string invideCode = obj as string;
            mInvideCode = invideCode;
        }

        protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

        protected override void Start() {
            // The dictionary is created here, so item clicks or sends that arrive before Start
            // would find it null.
            mFriendNameList = new Dictionary<string , bool>();

            UILabel lbTitle = UnityHelper.GetLabel(transform ,"background/lbTitle");
            lbTitle.text =XmlModel.GetLanguage("invide_invideFBTitle");

            UILabel lbText = UnityHelper.GetLabel(transform ,"background/btnSendInvide/lbTitle");
            lbText.text = XmlModel.GetLanguage("invide_sendinvide");

            mFriendList = UnityHelper.Get<UIListLayoutTiled>(transform ,"background/FriendView/listContent");
            mFriendList.ItemRenderer = AssetManager.LoadAtModule("FriendItemRender", "Setting/Item");
            mFriendList.EventHandler = OnClickItem;

            UIButton buttonClose = UnityHelper.GetButton(transform , "background/btnClose");
            EventDelegate.Add(buttonClose.onClick, OnClose);
            UIButton buttonSendInvide = UnityHelper.GetButton(transform , "background/btnSendInvide");
            EventDelegate.Add(buttonSendInvide.onClick, OnSendInvide);

            //begin test
            string[] strings ={"1" , "2" , "3" , "4" , "5" , "6" , "7" , "8" , "9"} ;
            ShowFBFriends(strings) ;
            //end test

            base.Start();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }


        public void OnClose()
        {
            AudioManager.PlayCloseSound();
            PopupManager.RemovePopup(gameObject);
        }

        /// <summary>
        /// Only "Select" events are handled, and obj must be an FBFriendValue; the name is the key,
        /// so a repeated click just overwrites that name's flag.
        /// </summary>
        private void OnClickItem(string type , object obj) {
            if ("Select" == type) {
                AudioManager.PlayButtonSound();
                FBFriendValue value = obj as FBFriendValue ;
                if(mFriendNameList.ContainsKey(value.name))
                {
                    mFriendNameList[value.name] = value.isSelect;
                }
                else
                {
                    mFriendNameList.Add(value.name , value.isSelect);
                }
            }
        }

        public void OnSendInvide() {
            AudioManager.PlayButtonSound();
            //begin test
            foreach (KeyValuePair<string , bool> kv in mFriendNameList) {
                // When no code is set, the alert is raised once per selected friend; for example,
                // three selected names give three alerts.
                if(kv.Value){

                    if(!string.IsNullOrEmpty(mInvideCode))
                    {
                        Logger.Log("send code to "+kv.Key+",code : "+mInvideCode) ;
                    }
                    else
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("invide_sendinvidetip"));
                    }
                }
            }
            //end test
        }
        /// <summary>
        /// Wraps each name in a new ListCollection, makes it the list's data and replays the layout
        /// animation.
        /// </summary>
        private void ShowFBFriends(string[] strings) {
            ListCollection listCollection = new ListCollection();
            foreach (string name in strings) {
                listCollection.Add(name);
            }
            mFriendList.DataProvider = listCollection;
            mFriendList.InvalidAnimateNow(1f);
        }

    }
}
