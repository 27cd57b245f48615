/*
 * Drives the city's mail, friend, chat and settings screens by clicking and typing at scene paths,
 * then checks label text, the object tree and the global model. A path is built from one of the
 * three prefixes, or written out in full for the navigation bars, alerts and popups that sit
 * higher up. Screens are closed before the next bottom-bar button is pressed. Results that depend
 * on a server push are awaited, either with Frames or by giving Text the expected value, instead
 * of being read at once.
 */
using System;
using UnityEngine;
using Xunit;

// Mail, friends and chat: the navigations Mail, Friend and Chat, through the program as the
// Player runs it against the server stand-in.
[Collection("Engine")]
public class MailTests : CityTest
{
    /// <summary>
    /// Each prefix ends in a slash so that paths can be joined directly. MAIL stops above View
    /// because the detail popups are created as View's siblings under the Mail module. The friend
    /// and chat tests only look inside View.
    /// </summary>
    private const string MAIL = "Index/City/ModulePanel/Mail/";
    private const string FRIEND = "Index/City/ModulePanel/Friend/View/";
    private const string CHAT = "Index/City/ModulePanel/Chat/View/";

    /// <summary>
    /// One session runs mail, then friends, then chat. Each module is closed before the next
    /// bottom-right button is clicked, because an open module hides the city's UIPanel that holds
    /// those buttons.
    /// </summary>
    [Fact]
    public void AReportIsReadAGiftTakenAFriendAskedAndAChatLineSent()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Mail");
        Assert.Equal("Server notice", TestSupport.Text(MAIL + "View/simple/ScrollView/ListContent/item1/System/name"));
        TestSupport.Click(MAIL + "View/tabMenu/TabZhan");
        // The war tab's first entry is the attack report. Its big-map detail popup is closed
        // before the tab is switched.
        TestSupport.Click(MAIL + "View/simple/ScrollView1/ListContent/item0");
        Assert.Equal("You attacked [Bob Stone] - victory (X:120 Y:85)", TestSupport.Text(MAIL + "MailBigMapDetailPopup(Clone)/ResourceMail/Label"));
        TestSupport.Click(MAIL + "MailBigMapDetailPopup(Clone)/Title/Close");

        // the welcome mail's gift: the reward shows and the server pushes the gold it comes to
        TestSupport.Click(MAIL + "View/tabMenu/TabSystem");
        TestSupport.Click(MAIL + "View/simple/ScrollView/ListContent/item0");
        TestSupport.Click(MAIL + "MailSystemDetailPopup(Clone)/fujian/get");
        // The reward name keeps the label's colour markup, so the expected text includes the tags.
        Assert.Equal("[ffffff]Gems[-]", TestSupport.Text("Index/RewardPopup(Clone)/Grid/ItemNameRender(Clone)/lbName"));
        TestSupport.Click(MAIL + "View/close");
        // Text is given the expected value as well, because the gem count follows the server's
        // push and not the click.
        Assert.Equal("150", TestSupport.Text("Index/City/UIPanel/AnchorTopLeft/UserInfoControl/UserPanel/Diamond/Label", "150"));

        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/Friend");
        Assert.Equal("Dan Reed", TestSupport.Text(FRIEND + "ScrollView/ListContent/item2/normal/heroShow/Name"));
        // A name is typed and add is pressed. The alert confirms that the request was sent, and
        // the friend list is not checked.
        TestSupport.Type(FRIEND + "Input", "Gus Hale");
        TestSupport.Click(FRIEND + "Input/add");
        Assert.Equal("Friend request sent", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        TestSupport.Click(FRIEND + "close");

        // the chat's recent lines are pushed by the server, and so is the line the player sends
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/Chat");
        Assert.Equal("[666666]Anyone up for a raid tonight?[-]", TestSupport.Text(CHAT + "ScrollView/List/ChatItemRenderer(Clone)/lbMsg"));
        TestSupport.Type(CHAT + "ChatInput", "Hello everyone");
        TestSupport.Click(CHAT + "btnSend");
        Transform lines = Engine.Find(CHAT + "ScrollView/List").transform;
        // The list holds the two recent lines before the send (the refusal test counts 2). Waiting
        // for a third child is therefore waiting for the sent line to come back from the server.
        TestSupport.Frames(() => lines.childCount == 3);
        // The new line is the last child, index 2, and carries the same grey markup as the pushed
        // lines.
        Assert.Equal("[666666]Hello everyone[-]", lines.GetChild(2).Find("lbMsg").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AMailWithNoReceiverIsNotSent()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Mail");
        TestSupport.Click(MAIL + "View/tabMenu/TabWrite");
        TestSupport.Type(MAIL + "View/write/title", "Iron for grain");
        TestSupport.Type(MAIL + "View/write/context/Label", "I can send iron.");
        TestSupport.Click(MAIL + "View/button1");
        Assert.Equal("Enter the receiver's name", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // The typed title is kept after the refusal. Only a mail that is sent clears the form, as
        // the end of this test shows.
        Assert.Equal("Iron for grain", Engine.Find(MAIL + "View/write/title").GetComponent<UIInput>().value);

        // a friend from the list is the receiver, and the mail goes
        TestSupport.Click(MAIL + "View/write/addFriend");
        // Picking the second entry in the friend popup fills the receiver field, which the next
        // assertion reads.
        TestSupport.Click("Index/MailFriendListPopup(Clone)/ScrollView/ListContent/item1/noraml/Label");
        Assert.Equal("Cora Vale", Engine.Find(MAIL + "View/write/name").GetComponent<UIInput>().value);
        TestSupport.Click(MAIL + "View/button1");
        // A cleared title is the sign that the send went through. The empty input then shows its
        // placeholder label.
        TestSupport.Frames(() => Engine.Find(MAIL + "View/write/title").GetComponent<UIInput>().value == "");
        Assert.Equal("Title", TestSupport.Text(MAIL + "View/write/title/Label"));
    }

    [Fact]
    public void AnEmptyChatLineAndAFriendWithNoNameAreRefused()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/Chat");
        // The result is not used. The call makes sure the pushed lines are in the list before
        // sending is tried, so the later count of 2 shows that nothing was added.
        TestSupport.Text(CHAT + "ScrollView/List/ChatItemRenderer(Clone)/lbMsg");
        TestSupport.Click(CHAT + "btnSend");
        Assert.Equal("Say something first.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // Waiting for this alert to go away stops the friend check below from reading the same
        // alert, since both use the one LabelAlert path.
        TestSupport.Frames(() => Engine.Find("Index/LabelAlert(Clone)") == null);
        Assert.Equal(2, Engine.Find(CHAT + "ScrollView/List").transform.childCount);
        TestSupport.Click("Index/City/ModulePanel/Chat/background/btnClose");

        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/Friend");
        // Pressing add with the input left empty is refused with its own message.
        TestSupport.Click(FRIEND + "Input/add");
        Assert.Equal("Enter a player's name", TestSupport.Text("Index/LabelAlert(Clone)/label"));
    }

    [Fact]
    public void MailFromTheBlackListIsHiddenAndAPlayerIsTakenOffIt()
    {
        // of the players' three mails, the one from Hal Crane (on the black list, 1-8) is dropped and not counted
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Mail");
        // In the friend tab the hidden mail leaves only item0 and item1, so there is no item2.
        TestSupport.Click(MAIL + "View/tabMenu/TabFriend");
        Assert.Equal("Trade", TestSupport.Text(MAIL + "View/simple/ScrollView1/ListContent/item1/Other/name"));
        Assert.Null(Engine.Find(MAIL + "View/simple/ScrollView1/ListContent/item2"));
        // The tab's flag reads 1, so the hidden mail adds nothing to the count.
        Assert.Equal("1", TestSupport.Text(MAIL + "View/tabMenu/TabFriend/Flag/Label"));
        TestSupport.Click(MAIL + "View/close");

        // the settings' black list: Hal Crane is taken off it
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/More");
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/MorePanel/Setting");
        // The fourth tab, item3, opens the black list in TabView3.
        TestSupport.Click("Index/City/ModulePanel/Setting/TabView/listContent/item3/mToggle");
        string list = "Index/City/ModulePanel/Setting/TabView3/ScrollView/ListContent/";
        Assert.Equal("Hal Crane", TestSupport.Text(list + "item0/Name"));
        TestSupport.Click(list + "item0/Remove");
        Assert.Equal("Removed from the black list", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // After the removal the list is rebuilt and the next entry moves up to item0. Text is
        // given that name as well.
        Assert.Equal("Ivy Pike", TestSupport.Text(list + "item0/Name", "Ivy Pike"));
        // The model's list keeps a single member: two were listed and one was removed.
        Assert.Single(GlobalModel.GetInstance().BlackMemberList);
    }

    [Fact]
    public void AThroneWarReportAddsUpASideWhoseOwnMarchHasNoSoldierData()
    {
        // the attackers are the player (no soldier data) and Cora Vale (30 Lv.2 infantry lost)
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Mail");
        TestSupport.Click(MAIL + "View/tabMenu/TabZhan");
        TestSupport.Click(MAIL + "View/simple/ScrollView1/ListContent/item3");
        // WaitFor returns the grid once the popup exists. The test then also waits until all five
        // rows are present before reading any of them.
        Transform rows = TestSupport.WaitFor(MAIL + "MailBigMapDetailPopup(Clone)/BattleBrief/Attack/Detail/Grid").transform;
        TestSupport.Frames(() => rows.childCount == 5);
        Assert.Equal("[ffffff]500", rows.GetChild(0).Find("Value").GetComponent<UILabel>().text);
        // Row 4 is the infantry row. A value of 30 shows that the attacking side is still added up
        // when the player's own march carries no soldier data.
        Assert.Equal("[ffffff]Lv.2Infantry：", rows.GetChild(4).Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("[ffffff]30", rows.GetChild(4).Find("Value").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AReportWithNoDefenderAndAOneItemRewardShowTheirRows()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Mail");
        // The third system mail shows the same text in the list summary and in its popup body.
        Assert.Equal("Your arena reward: Peace Shield (8h) x 2", TestSupport.Text(MAIL + "View/simple/ScrollView/ListContent/item2/System/desc"));
        TestSupport.Click(MAIL + "View/simple/ScrollView/ListContent/item2");
        Assert.Equal("Your arena reward: Peace Shield (8h) x 2", TestSupport.Text(MAIL + "MailSystemDetailPopup(Clone)/NormalMail/Desc/Label"));
        TestSupport.Click(MAIL + "MailSystemDetailPopup(Clone)/close");
        TestSupport.Click(MAIL + "View/tabMenu/TabZhan");
        Assert.Equal("Battle report", TestSupport.Text(MAIL + "View/simple/ScrollView1/ListContent/item4/Other/name"));
        TestSupport.Click(MAIL + "View/simple/ScrollView1/ListContent/item4");
        // This report shows X:0 Y:0. The defence block still shows its Defender title even though
        // there is no defender.
        Assert.Equal("You fought [Bob Stone] - victory (X:0 Y:0)", TestSupport.Text(MAIL + "MailBigMapDetailPopup(Clone)/ResourceMail/Label"));
        Assert.Equal("Defender", TestSupport.Text(MAIL + "MailBigMapDetailPopup(Clone)/BattleBrief/Defense/Title/Label"));
    }
}
