using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LoginTests : IDisposable
{
    public LoginTests()
    {
        TestSupport.Reset();
    }

    public void Dispose()
    {
        TestSupport.Reset();
    }

    private static void Language(params string[] pairs)
    {
        Dictionary<string, object> rows = new Dictionary<string, object>();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            XmlLanguage row = new XmlLanguage();
            row.key = pairs[i];
            row.value = pairs[i + 1];
            rows.Add(row.key, row);
        }
        ModelManager.GetModel<XmlModel>().AddXml("XmlLanguage", rows);
    }

    // The texts of the toasts LabelAlert.Show put up (at the scene root: these tests have no UI root)
    private static List<string> Tips()
    {
        List<string> tips = new List<string>();
        foreach (GameObject root in Engine.Roots)
        {
            if (root.name == "LabelAlert(Clone)") tips.Add(root.GetComponent<LabelAlert>().label.text);
        }
        return tips;
    }

    private static ActionResult Result(int result, string msg)
    {
        ActionResult ar = new ActionResult();
        ar.result = result;
        ar.msg = msg;
        return ar;
    }

    [Fact]
    public void OnlyAnOkResultPassesAndAnErrorCodeIsShownAsItsLanguageText()
    {
        Language("99_15", "This account is closed", "4_20", "Needs {0} and {1}");

        Assert.True(ActionResult.Check(Result(ActionResult.OK, "99_15")));
        Assert.Empty(Tips());
        Assert.False(ActionResult.Check(Result(ActionResult.NO, "99_15"), false, false));
        Assert.Empty(Tips());

        Assert.False(ActionResult.Check(Result(2, "99_15")));
        Assert.Equal(new[] { "This account is closed" }, Tips());

        // three parts and more: the first two name the text, the rest split on '#' fill it in
        Assert.Equal("Needs a_b and c", ActionResult.PrintMsg("4_20_a_b#c"));
        // a code with no text is shown as it is
        Assert.Equal("99_99", ActionResult.PrintMsg("99_99"));
        Assert.Equal("7_7_1", ActionResult.PrintMsg("7_7_1"));
    }

    // A server line of channel.xml
    private static string Channel(int id, string name, int port)
    {
        return "<data id=\"" + id + "\" name=\"" + name + "\" host=\"127.0.0.1\" port=\"" + port + "\" flag=\"0\" state=\"1\" hour=\"0\" hot=\"1\"/>";
    }

    private static ChannelValue Saved(string name)
    {
        ChannelValue channel = new ChannelValue();
        channel.name = name;
        channel.host = "127.0.0.1";
        return channel;
    }

    [Fact]
    public void TheServerLastEnteredIsChosenAgainAndTheOneBeforeIsKeptSecond()
    {
        string xml = "<dataset datapath=\"http://127.0.0.1/data/\">" + Channel(1, "North", 7101) + Channel(2, "South", 7102) + "</dataset>";
        LoginModel model = ModelManager.GetModel<LoginModel>();
        ChannelValue shown = null;
        model.AddObserver("SetChannel", data => shown = (ChannelValue)data);

        // first start: nothing saved, the first server of the list
        model.ParseChannelXml(xml);
        Assert.Equal("North", shown.name);
        Assert.Equal(7101, model.ChannelValue.port);

        // as LoginController.SetDefault sets up: last entered South, North before it
        model.LastChannel1 = Saved("South");
        model.LastChannel2 = Saved("North");
        model.SetChannel(Saved("South"), false);
        model.ParseChannelXml(xml);
        Assert.Equal("South", shown.name);
        Assert.Equal(7102, model.ChannelValue.port);

        // entering North: it goes first, South second, North's old place is left as it was
        model.SetChannel((ChannelValue)model.channelCollection[0], true);
        model.DoSaveChannel();
        Assert.Equal("North", PlayerPrefs.GetString("channelName"));
        Assert.Equal(7101, PlayerPrefs.GetInt("channelPort"));
        Assert.Equal("South", PlayerPrefs.GetString("channelName2"));
        Assert.False(PlayerPrefs.HasKey("channelName3"));
    }
}
