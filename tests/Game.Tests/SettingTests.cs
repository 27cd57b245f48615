using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The settings: opened from the city's More panel, kept in PlayerPrefs, and leaving the game
[Collection("Engine")]
public class SettingTests : IDisposable
{
    private const string SETTING = "Index/City/ModulePanel/Setting/";

    private string mData;
    private GameServer.Server mServer;

    public SettingTests()
    {
        // The server and mData are handed back together to TestSupport.Stop in Dispose.
        mServer = TestSupport.Start(out mData);
        TestSupport.StartObject();
    }

    public void Dispose()
    {
        // The scene loader that the first test sets is cleared here, so no other test in the
        // Engine collection restarts Index on a scene load.
        Engine.SceneLoader = null;
        TestSupport.Stop(mServer, mData);
    }

    [Fact]
    public void MusicIsKeptABlacklistedPlayerIsRemovedAndLeavingLogsInAgainFromTheLogin()
    {
        TestSupport.ToCity(mServer);
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/More");
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/MorePanel/Setting");
        TestSupport.Click(SETTING + "TabView0/togMusic");
        // Turning the music toggle off stores 0 under isOpenMusic in PlayerPrefs.
        Assert.Equal(0, PlayerPrefs.GetInt("isOpenMusic"));
        // the language in use is not picked again
        TestSupport.Click(SETTING + "TabView0/btnLanguage");
        Assert.Equal("Deutsch", TestSupport.Text("Index/LanguagePopup(Clone)/ScrollView/ListContent/item1/lbLanguage"));
        // Deutsch is item1, so item0 is the language in use, and picking it raises the In use
        // alert instead of switching.
        TestSupport.Click("Index/LanguagePopup(Clone)/ScrollView/ListContent/item0");
        Assert.Equal("In use", TestSupport.Text("Index/Alert(Clone)/text"));
        TestSupport.Click("Index/Alert(Clone)/btnYes");
        TestSupport.Click("Index/LanguagePopup(Clone)/Background/btnClose");
        // The popup closes over later frames, so the test waits for it to leave the tree before
        // checking it is gone.
        TestSupport.Frames(() => Engine.Find("Index/LanguagePopup(Clone)") == null);
        Assert.Null(Engine.Find("Index/LanguagePopup(Clone)"));

        TestSupport.Click(SETTING + "TabView/listContent/item3/mToggle");
        Assert.Equal("Ivy Pike", TestSupport.Text(SETTING + "TabView3/ScrollView/ListContent/item1/Name"));
        // Removing item0 moves Ivy Pike from item1 up to item0, and the emptied item1 row is
        // hidden rather than destroyed.
        TestSupport.Click(SETTING + "TabView3/ScrollView/ListContent/item0/Remove");
        Assert.Equal("Removed from the black list", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        Assert.Equal("Ivy Pike", TestSupport.Text(SETTING + "TabView3/ScrollView/ListContent/item0/Name"));
        Assert.False(Engine.Find(SETTING + "TabView3/ScrollView/ListContent/item1").activeSelf);

        // a tourist binds the account first, then the same button changes the server: back to the login
        Engine.SceneLoader = scene => TestSupport.StartObject();
        // With the loader above in place, the scene load that changing server asks for starts
        // Index again instead of a real scene.
        TestSupport.Click(SETTING + "TabView/listContent/item0/mToggle");
        TestSupport.Click(SETTING + "TabView0/bindAccount/btnBindAccount");
        Assert.Equal("Change server", TestSupport.Text(SETTING + "TabView0/bindAccount/btnBindAccount/Label", "Change server"));
        TestSupport.Click(SETTING + "TabView0/bindAccount/btnBindAccount");
        // The second ToCity logs in again from the login screen, and the Lv.1 town shows the city
        // has been rebuilt.
        TestSupport.ToCity(mServer);
        Assert.Equal("Lv.1", TestSupport.Text("Index/City/Home/BuildScalePanel/BuildTransform/Town/Info/lbLevel"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheAccountViewShowsTheServerLoggedInto()
    {
        TestSupport.ToCity(mServer);
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/More");
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/MorePanel/Setting");
        SettingController setting = TestSupport.WaitFor(SETTING.TrimEnd('/')).GetComponent<SettingController>();
        // The UserView prefab is cloned under the Setting object as AccountView, so SETTING +
        // "AccountView/lbServer" reaches its label.
        GameObject view = UnityEngine.Object.Instantiate(setting.UserView);
        view.name = "AccountView";
        view.transform.parent = setting.transform;

        // The label joins the set_currentserver text with the channel's name, Local.
        Assert.Equal(XmlModel.GetLanguage("set_currentserver") + "Local", TestSupport.Text(SETTING + "AccountView/lbServer"));
    }

    /// <summary>
    /// Adds or replaces one XmlSetConfig row under its key and creates the table if GetXml returns
    /// null. AddXml then writes the whole dictionary back, so a second call with the same key
    /// overwrites the first row.
    /// </summary>
    private static void SetConfig(string key, int id, int open, int type)
    {
        XmlSetConfig row = new XmlSetConfig();
        row.key = key;
        row.id = id;
        row.open_state = open;
        row.type = type;
        Dictionary<string, object> rows = ModelManager.GetModel<XmlModel>().GetXml("XmlSetConfig") ?? new Dictionary<string, object>();
        rows[key] = row;
        ModelManager.GetModel<XmlModel>().AddXml("XmlSetConfig", rows);
    }

    [Fact]
    public void AnUnsetSettingTakesItsTableDefaultAndAllNotificationsSetEveryPushRow()
    {
        // isPushBuild has open_state 0, while isPushMarch is open; both are type 1. isGoldTrainCD
        // is open with type 2.
        SetConfig("isPushBuild", 6, 0, 1);
        SetConfig("isPushMarch", 8, 1, 1);
        SetConfig("isGoldTrainCD", 7, 1, 2);

        // The closed row reads as off, and GetSetting stores that default, so PlayerPrefs then
        // holds 0 rather than the -1 fallback.
        Assert.False(SettingConfig.GetSetting("isPushBuild"));
        Assert.Equal(0, PlayerPrefs.GetInt("isPushBuild", -1));
        // a key with no row is on, and stays unset
        Assert.True(SettingConfig.GetSetting("isOpenTeam"));
        Assert.False(PlayerPrefs.HasKey("isOpenTeam"));

        // With isOpenPush on, the type-1 row isPushBuild reads on even though 0 is stored. With it
        // off, the open isPushMarch reads off, while the type-2 isGoldTrainCD still reads on.
        SettingConfig.isOpenPush = true;
        Assert.True(SettingConfig.GetSetting("isPushBuild"));
        SettingConfig.isOpenPush = false;
        Assert.False(SettingConfig.GetSetting("isPushMarch"));
        Assert.True(SettingConfig.GetSetting("isGoldTrainCD"));
    }
}
