/*
 * Checks ModuleManager's show and hide rules against a bare city tree built in the constructor: a
 * City object holding a UIPanel and a ModulePanel, which is the parent for modules. A modal module
 * opens under ModulePanel with a Modal blocker as its first child and hides only the UIPanel. A
 * full module opens at the scene root and deactivates the City until Hide is called. The static
 * references are cleared in Dispose so that one test's objects are not carried into the next.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ModuleTests : IDisposable
{
    private GameObject mCity;

    public ModuleTests()
    {
        // Reset runs before the tree is built and again in Dispose, around each test.
        TestSupport.Reset();
        // the city as LCityController.Awake hands it to ModuleManager
        mCity = new GameObject("City");
        ModuleManager.City = mCity;
        ModuleManager.UIPanel = new GameObject("UIPanel");
        ModuleManager.UIPanel.transform.SetParent(mCity.transform, false);
        GameObject panel = new GameObject("ModulePanel");
        panel.transform.SetParent(mCity.transform, false);
        // Modules are parented to this ModulePanel, and the tests compare against it by reference.
        ModuleManager.Parent = panel.transform;
    }

    public void Dispose()
    {
        TestSupport.Reset();
        ModuleManager.City = null;
        ModuleManager.UIPanel = null;
        ModuleManager.Parent = null;
    }

    [Fact]
    public void ModuleOpensInTheCitysPanelAndShowingItAgainDoesNothing()
    {
        ModuleManager.Show("Chat", false);
        GameObject chat = ModuleManager.Current;
        Assert.Equal("Chat", chat.name);
        Assert.Same(ModuleManager.Parent, chat.transform.parent);
        // modal: a blocker under the module, the city left in view but its own panel hidden
        Assert.Equal("Modal", chat.transform.GetChild(0).name);
        Assert.True(mCity.activeSelf);
        Assert.False(ModuleManager.UIPanel.activeSelf);

        ModuleManager.Show("Chat", false);
        Assert.Same(chat, ModuleManager.Current);
        // Showing the same module again neither recreates it nor adds a second child.
        Assert.Equal(1, ModuleManager.Parent.childCount);

        // another module takes the open one's place
        ModuleManager.Show("Alchemy", false);
        // Thirty frames give the old module's close time to finish. The closed module is then
        // destroyed, which only Unity's overloaded == null comparison detects.
        Engine.Run(30);
        Assert.Equal("Alchemy", ModuleManager.Current.name);
        Assert.True(chat == null);
        Assert.Equal(1, ModuleManager.Parent.childCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FullModuleHidesTheCityUntilItIsHidden()
    {
        // the module's prefab says it fills the screen
        AssetManager.LoadModulePrefab("Arena").GetComponent<Controller>().isFull = true;

        ModuleManager.Show("Arena", false);
        GameObject arena = ModuleManager.Current;
        // A full module sits at the scene root rather than under ModulePanel, and it gets no Modal
        // blocker.
        Assert.Null(arena.transform.parent);
        Assert.Null(Engine.Find("Arena/Modal"));
        Assert.False(mCity.activeSelf);

        ModuleManager.Hide();
        Assert.Null(ModuleManager.Current);
        Assert.True(mCity.activeSelf);
        Assert.True(ModuleManager.UIPanel.activeSelf);
        // it fades and shrinks, then goes
        Assert.True(arena != null);
        Engine.Run(30);
        Assert.True(arena == null);
        Assert.Empty(Engine.Exceptions);
    }
}
