/*
 * Every test gets its own server from TestSupport.Start, which also hands back a data value kept
 * in mData until Dispose passes both to TestSupport.Stop; the constructor then starts the game
 * object and only after that drives it to the creation screen against that server. The first test
 * works the screen through clicks and typing alone, while the second feeds a ready-made reply
 * straight into SocketManager's receive handler, so the refusal path is checked without any
 * request being sent.
 */
using System;
using Network;
using UnityEngine;
using Xunit;

// The character creation: a random name, a portrait picked, an empty name and a name the server refuses
[Collection("Engine")]
public class CreateTests : IDisposable
{
    private const string CREATE = "Index/Create/";

    private string mData;
    private GameServer.Server mServer;

    public CreateTests()
    {
        // The out value belongs to this server's run and must reach Stop with it, so it lives in a
        // field rather than a local.
        mServer = TestSupport.Start(out mData);
        TestSupport.StartObject();
        TestSupport.ToCreate(mServer);
    }

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
    }

    [Fact]
    public void APickedPortraitAndARandomNameCreateTheCharacterButAnEmptyNameIsAskedFor()
    {
        UIInput input = TestSupport.WaitFor(CREATE + "BottomPanel/Input").GetComponent<UIInput>();
        TestSupport.Click(CREATE + "BottomPanel/btnRandom");
        // A random name is three words joined by single spaces, so splitting on spaces gives
        // exactly three parts.
        Assert.Equal(3, input.value.Split(' ').Length);
        TestSupport.Click(CREATE + "ScrollView/Hero2");
        Assert.True(Engine.Find(CREATE + "ScrollView/Hero2/select").activeSelf);
        Assert.False(Engine.Find(CREATE + "ScrollView/Hero1/select").activeSelf);

        // Typing an empty string over the random name leaves the input blank, which the confirm
        // button then rejects instead of sending.
        TestSupport.Type(CREATE + "BottomPanel/Input", "");
        TestSupport.Click(CREATE + "BottomPanel/btnConfirm");
        Assert.Equal("Please enter a name.", TestSupport.Text("Index/LabelAlert(Clone)/label"));

        TestSupport.Click(CREATE + "BottomPanel/btnRandom");
        TestSupport.Click(CREATE + "BottomPanel/btnConfirm");
        TestSupport.WaitFor("Index/City/Home/BuildScalePanel/BuildTransform/Town/Info/lbLevel");
        // Hero2 was picked before the name, and the user made on the server reads sex 2, so the
        // picked portrait reaches the request.
        Assert.Equal(2, GlobalModel.GetUser().sex);
    }

    [Fact]
    public void ANameTheServerRefusesShowsItsMessageAndStaysOnTheScreen()
    {
        // The reply is built the way the socket layer hands replies on: an ActionResult under the
        // "data" key, sent on the Dest and Cmd pair the creation screen answers.
        ActionResult refused = new ActionResult();
        refused.msg = "1_2";
        ASObject reply = new ASObject();
        reply["data"] = refused;
        SocketProtocol message = new SocketProtocol();
        message.Dest = 1;
        message.Cmd = 1;
        message.Response = reply;
        SocketManager.GetInstance().OnReceive(message);

        Assert.Equal("This name is already taken.", TestSupport.Text("Index/LabelAlert(Clone)/label"));
        // no character made: the screen stays, its button still takes a name
        Assert.False(Config.IsCreate);
        // WaitFor lets the screen settle first; the button must still be enabled, so a refused
        // name does not lock the screen.
        Assert.True(TestSupport.WaitFor(CREATE + "BottomPanel/btnConfirm").GetComponent<UIButton>().isEnabled);
    }
}
