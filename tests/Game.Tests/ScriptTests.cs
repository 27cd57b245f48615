/*
 * Loads the script library into ScriptManager once per test process and calls into it through the
 * protected Script.CallMethod, reached by reflection. The engine is reset before and after every
 * test, and a static flag guards the library load because the constructor runs for each test. The
 * tests cover a behaviour whose script class has the method, one whose script class lacks it, and
 * one with no script class at all.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScriptTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this static flag keeps the library load to the
    /// first constructor run.
    /// </summary>
    private static bool sLoaded;

    public ScriptTests()
    {
        Engine.Reset();
        if (!sLoaded)
        {
            // what LoadController.OnLoadLSharp does with the library the build placed in the data folder
            WWW www = new WWW("file://" + Path.Combine(TestSupport.DataFolder(), "library", "slglibrary"));
            // The asset bundle in the data folder holds the library as a TextAsset named
            // slglibrary, which LoadLSharp takes.
            ScriptManager.Instance.LoadLSharp(www.assetBundle.LoadAsset<TextAsset>("slglibrary"));
            sLoaded = true;
        }
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    // Script.CallMethod(string, object), protected: the door the game's behaviours open to their script
    private static object CallMethod(Script script, string function, object arg)
    {
        // The type array picks the (string, object) overload, and NonPublic with Instance is
        // needed because it is protected.
        MethodInfo call = typeof(Script).GetMethod("CallMethod", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(object) }, null);
        // Invoke hands back the script method's result, so the tests can assert null on it.
        return call.Invoke(script, new object[] { function, arg });
    }

    [Fact]
    public void CallMethodRunsTheScriptMethodOnTheObjectItIsBoundTo()
    {
        GameObject go = UnityEngine.Object.Instantiate(AssetManager.LoadAtModule("BindAccountPopup", "Setting/Part"));
        BindAccountPopup popup = go.GetComponent<BindAccountPopup>();

        // SLGLibrary.LBindAccountPopup.SetView: a bound account hides the tip and enables only the reward button
        Assert.Null(CallMethod(popup, "SetView", BindAccountPopup.Binded));

        Assert.False(go.transform.Find("lbGetTip").gameObject.activeSelf);
        Assert.False(go.transform.Find("btnConfirm").GetComponent<UIButton>().isEnabled);
        Assert.True(go.transform.Find("btnGetReward").GetComponent<UIButton>().isEnabled);

        // Switching back to NotBind shows the tip and enables the confirm button again, so SetView
        // sets both states and does not only hide.
        CallMethod(popup, "SetView", BindAccountPopup.NotBind);
        Assert.True(go.transform.Find("lbGetTip").gameObject.activeSelf);
        Assert.True(go.transform.Find("btnConfirm").GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void MissingScriptMethodReturnsNullAndIsLogged()
    {
        BindAccountPopup popup = new GameObject("BindAccountPopup").AddComponent<BindAccountPopup>();
        // The non-null seed lets the Null assert prove that the call ran and returned null.
        object result = "not called";

        // Captured collects the console output during the call, where the missing-method message
        // lands.
        string log = TestSupport.Captured(_ => result = CallMethod(popup, "NoSuchMethod", null));

        Assert.Null(result);
        Assert.Contains("不存在 LBindAccountPopup.NoSuchMethod 函数", log);
    }

    [Fact]
    public void BehaviourWithoutScriptClassGetsNothingFromCallMethod()
    {
        LoadController controller = new GameObject("Load").AddComponent<LoadController>();
        object result = "not called";

        string log = TestSupport.Captured(_ => result = CallMethod(controller, "Start", null));

        // The script type is named SLGLibrary.L plus the behaviour's class, as the log in the test
        // above shows, and no LLoadController exists.
        Assert.Null(ScriptManager.GetType("SLGLibrary.LLoadController"));
        Assert.Null(result);
        // With no script class there is no missing-method line either, and the call returns null
        // silently.
        Assert.DoesNotContain("LLoadController", log);
    }
}
