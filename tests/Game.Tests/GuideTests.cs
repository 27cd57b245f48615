using System;
using System.IO;
using UnityEngine;
using Xunit;

// The guide (job 31): a new character, as the server's enter reply (1-2) marks it, is guided from the city.
// The game offers no choice at creation that the reply could follow, so this test's server gives the values
// a test server would: is_newer 0 and step_point 2, in a copy of the replies.
[Collection("Engine")]
public class GuideTests : IDisposable
{
    private string mData;
    private string mReplies;
    private GameServer.Server mServer;

    public void Dispose()
    {
        TestSupport.Stop(mServer, mData);
        if (mReplies != null) Directory.Delete(mReplies, true);
    }

    // The start with the shipped replies, or with a new character's enter reply
    private void Start(bool newCharacter)
    {
        mServer = TestSupport.Start(out mData);
        if (newCharacter)
        {
            mReplies = Path.Combine(Path.GetTempPath(), "slg-replies-" + Guid.NewGuid().ToString("N"));
            string shipped = GameServer.Server.RepliesFolder();
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(mReplies, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string enter = Path.Combine(mReplies, "1-2.txt");
            File.WriteAllText(enter, File.ReadAllText(enter).Replace("is_newer = 1", "is_newer = 0").Replace("step_point = 0", "step_point = 2"));
            int port = mServer.Port, httpPort = mServer.HttpPort;
            mServer.Stop();
            mServer = new GameServer.Server(port, httpPort, mReplies, mData);
            mServer.Start();
        }
        TestSupport.StartObject();
        TestSupport.ToCity(mServer);
    }

    [Fact]
    public void ANewCharacterIsGuidedToTheTasksAndTheSmithy()
    {
        Start(true);
        Assert.Equal("A new lord arrives at Riverside. The town is small, but it is yours.", TestSupport.Text("Index/Guide/Story/Label"));
        TestSupport.Click("Index/Guide/Story/btnConfirm");
        Assert.Equal("Welcome, my lord. Your tasks tell you what to do first: open the Tasks.", TestSupport.Text("Index/Guide/Talker/Body/Label"));
        Assert.True(Engine.Find("Index/Guide/Arrow").activeSelf);

        // the pointed button opens its screen, which tells the guide: the next step point is saved
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Task");
        Assert.Equal("Good. Now close the tasks and visit the Smithy: tap it and enter.", TestSupport.Text("Index/Guide/Talker/Body/Label", "Good. Now close the tasks and visit the Smithy: tap it and enter."));
        Assert.Equal(3, GlobalModel.GetUser().step_point);

        TestSupport.Click("Index/City/ModulePanel/Task/background/btnClose");
        string smithy = "Index/City/Home/BuildScalePanel/BuildTransform/Smithy";
        TestSupport.Click(smithy);
        TestSupport.Click(smithy + "/BuildMenuPopup(Clone)/CircleList/menu1");
        TestSupport.Frames(() => Engine.Find("Index/Guide") == null);
        Assert.Null(Engine.Find("Index/Guide"));
        Assert.Equal(4, GlobalModel.GetUser().step_point);
        Assert.False(GlobalModel.GetInstance().isInGuide);
    }

    [Fact]
    public void TheSharedStartIsNoNewCharacterAndGetsNoGuide()
    {
        Start(false);
        Assert.False(GlobalModel.GetUser().isGuide);
        Engine.Run(30);
        Assert.Null(Engine.Find("Index/Guide"));
        Assert.False(GlobalModel.GetInstance().isInGuide);
    }
}
