using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScreenTests : IDisposable
{
    public ScreenTests()
    {
        TestSupport.Reset();
    }

    public void Dispose()
    {
        TestSupport.Reset();
    }

    // The Create module as LoginController opens it when the account has no character yet
    private static void OpenCreate()
    {
        ModuleManager.Show("Create", false);
        Engine.Frame();
    }

    private static UIInput NameInput()
    {
        return Engine.Find("Create/BottomPanel/Input").GetComponent<UIInput>();
    }

    [Fact]
    public void RandomButtonOfTheCreateScreenPutsANewNameInTheInput()
    {
        OpenCreate();
        // the screen opens with a random name already in the input; the player types another
        NameInput().value = "my name";

        TestSupport.Click("Create/BottomPanel/btnRandom");

        string name = NameInput().value;
        Assert.NotEqual("my name", name);
        // one entry of each list joined: "K Lucky Nora"
        bool joined = false;
        foreach (string first in CreateController.NO1)
        {
            foreach (string second in CreateController.NO2)
            {
                string start = first + second;
                joined |= name.StartsWith(start) && Array.IndexOf(CreateController.NO3, name.Substring(start.Length)) >= 0;
            }
        }
        Assert.True(joined, name);
        Assert.Empty(Engine.Exceptions);
    }
}
