/*
 * Lets the player pick a profile image. Start builds a tiled list of every head id from the
 * XmlHeroHeadID table plus the ids of owned heroes and four fixed ids. Each id is paired with true
 * (available) or false (not owned). Picking an item shows a preview and stores its id. Saving
 * sends the id to the city model and closes the popup, unless nothing was picked or the id matches
 * the current avatar.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfileImagePopup : MonoBehaviour {
    
    /// <summary>
    /// Ids always offered as available, whether or not a hero with that id is owned.
    /// </summary>
    private int[] NoProfileImage = new int[] {11000091, 11000092, 11000093, 11000094};
   
    /// <summary>
    /// Stays 0 until an item is selected, which OnSaveImg treats as no choice.
    /// </summary>
    private int  mID;

    
    private UISprite mImage;

    protected void Start() {
        UIButton btnSave = UnityHelper.GetButton(transform, "currentView/btnSave");
        EventDelegate.Add(btnSave.onClick, OnSaveImg);
        
        UILabel lbTitle = UnityHelper.GetLabel(transform, "lbTitle");
        lbTitle.text = XmlModel.GetLanguage("town_changeimg");
        UILabel lbTitle1 = UnityHelper.GetLabel(transform, "selectView/title/Label");
        lbTitle1.text = XmlModel.GetLanguage("town_selectimg");
        UILabel lbTitle2 = UnityHelper.GetLabel(transform, "currentView/title/Label");
        lbTitle2.text = XmlModel.GetLanguage("town_currentimg");
        UILabel lbTitle3 = UnityHelper.GetLabel(transform, "currentView/btnSave/Label");
        lbTitle3.text = XmlModel.GetLanguage("family_save");
        
        mImage = UnityHelper.GetSprite(transform, "currentView/ProfileImage/image");
        // Sprite names are "h" followed by the avatar id, so avatar 5 shows sprite "h5".
        mImage.spriteName = "h" + ModelManager.GetModel<GlobalModel>().User.avatarID;
        
        UIListLayoutTiled list = UnityHelper.Get<UIListLayoutTiled>(transform, "selectView/ScrollView/ListContent");
        list.ItemRenderer = AssetManager.LoadAtModule("ProfileImageItemRender", "Town");
        list.EventHandler = OnSelectImg;
        
        List<int> idAll = new List<int>();
        GlobalModel GlobalModel = GlobalModel.GetInstance();
        foreach (GeneralsItemValue one in GlobalModel.mHeroCollection) {
            idAll.Add(one.hero.hero_id);
        }
        foreach (int id in NoProfileImage){
            idAll.Add(id);
        }
        idAll.Sort();
        Dictionary<int, bool> mDictionaryHero = new Dictionary<int, bool> ();
        foreach (int id in idAll){
            // Dictionary.Add throws on a repeated key, so owned hero ids and the fixed ids must
            // not overlap.
            mDictionaryHero.Add(id, true);
        }
        List<XmlHeroHeadID> mAllhead = XmlModel.GetAll<XmlHeroHeadID>();
        for (int i = 0; i < mAllhead .Count; i++){
            if(mDictionaryHero.ContainsKey(mAllhead [i].id)){
                // Removes heads already listed as available; i-- keeps the index on the element
                // that moved into the removed slot.
                mAllhead .RemoveAt(i--);
            }
        }
        mAllhead.Sort(delegate(XmlHeroHeadID left, XmlHeroHeadID right) {
            return left.id.CompareTo(right.id);
        });
        foreach (XmlHeroHeadID one in mAllhead)
        {
            // The remaining heads are added after all available ones with value false.
            mDictionaryHero.Add(one.id, false);
        }

        ListCollection dataProvider = new ListCollection();
		foreach (KeyValuePair<int, bool> data in mDictionaryHero) {
            dataProvider.Add(data);
        }

        // Rounds up to whole rows and adds an extra row when the count is already an exact
        // multiple: 10 items and 4 columns give (2+1)*4 = 12, and 8 items also give 12.
        int count = (dataProvider.Count /list.columnLimit + 1) * list.columnLimit;
		list.childrenCount = count;
        list.DataProvider = dataProvider;
        list.InvalidAnimateNow(1);
    }

    private void OnSelectImg(string type,object data) {
        AudioManager.PlayButtonSound();
        // The list's event data is taken to be the int id of the clicked item.
        mID = (int)data;
        mImage.spriteName = "h" + mID;
    }

    private void OnSaveImg() {
        AudioManager.PlayButtonSound();
        if (mID == 0) {
            LabelAlert.Show (XmlModel.GetLanguage( "town_selecttip"),null,1.5f,888);
        } else if ( ModelManager.GetModel<GlobalModel> ().User.avatarID == mID ) {
            LabelAlert.Show (XmlModel.GetLanguage( "town_changeimgsame"),null,1.5f,888);
        } else {
            ModelManager.GetModel<CityModel>().RequsetChangeHead(mID);
            PopupManager.RemovePopup (gameObject);
        }
    }

    public void OnClose() {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
    }
   
    public static void Show() {
        GameObject prefab = AssetManager.LoadAtModule("ProfileImagePopup", "Town");
        if (null == prefab) {
            return;
        }
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go);       
    }
}
