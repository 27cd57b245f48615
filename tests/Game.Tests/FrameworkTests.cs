/*
 * Tests framework pieces with no server and no module: a list that creates one renderer per item,
 * UpdateManager's timers driven by the Index object, and PopupManager's modal popups. Engine.Frame
 * and Engine.Run advance the scene by frames. Engine.Exceptions collects whatever was thrown along
 * the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FrameworkTests : IDisposable
{
    public FrameworkTests()
    {
        // Resetting both before and after each test keeps objects and singletons from leaking
        // between tests that share the Engine collection.
        TestSupport.Reset();
    }

    public void Dispose()
    {
        TestSupport.Reset();
    }

    // The data of the renderers the list shows, in order
    private static object[] Shown(UIListLayout list)
    {
        List<object> shown = new List<object>();
        // GetComponentsInChildren returns components in hierarchy order, so the array follows the
        // order of the renderers under the list.
        foreach (UIItemRenderer render in list.GetComponentsInChildren<UIItemRenderer>())
        {
            shown.Add(render.Data);
        }
        return shown.ToArray();
    }

    [Fact]
    public void ListShowsOneRendererPerItemAndFollowsItsCollection()
    {
        GameObject prefab = new GameObject("ItemRender");
        prefab.AddComponent<UIItemRenderer>();
        // The template stays inactive; the list clones it once per item.
        prefab.SetActive(false);
        UIListContent list = new GameObject("ListContent").AddComponent<UIListContent>();
        TypeEventHandler handler = (type, data) => { };
        ListCollection data = new ListCollection();
        data.Add("a");
        data.Add("b");
        data.Add("c");
        list.ItemRenderer = prefab;
        list.DataProvider = data;
        list.eventHandler = handler;

        // The renderers are created on the first frame once the item renderer, provider and
        // handler are set.
        Engine.Frame();
        Assert.Equal(new object[] { "a", "b", "c" }, Shown(list));
        Assert.All(list.GetComponentsInChildren<UIItemRenderer>(), render => Assert.Same(handler, render.eventHandler));

        // After that first frame, adds, removes and clears show up at once, with no further frame.
        data.Add("d");
        Assert.Equal(new object[] { "a", "b", "c", "d" }, Shown(list));
        data.Remove("b");
        Assert.Equal(new object[] { "a", "c", "d" }, Shown(list));
        data.Clear();
        Assert.Empty(Shown(list));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TimerTicksEveryIntervalUntilRemoved()
    {
        // Index drives UpdateManager once a frame; isObb keeps it from opening the Load module
        Index index = TestSupport.StartObject();
        index.isObb = true;
        int ticks = 0;
        VoidEventHandler tick = () => ticks++;
        UpdateManager.GetInstance().AddTimerHandler(tick, 0.5f, -1);

        // Tracing the 0.5-second interval: no tick within 25 frames, one by 35 and two by 65, so
        // the timer repeats until it is removed.
        Engine.Run(25);
        Assert.Equal(0, ticks);
        Engine.Run(10);
        Assert.Equal(1, ticks);
        Engine.Run(30);
        Assert.Equal(2, ticks);

        UpdateManager.GetInstance().RemoveTimerHandler(tick);
        Engine.Run(60);
        Assert.Equal(2, ticks);
    }

    [Fact]
    public void ModalPopupGoesUnderTheUIRootAndLeavesWithItsBlocker()
    {
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        GameObject popup = new GameObject("Popup");

        PopupManager.AddPopup(popup, true, true);
        Assert.Same(root.transform, popup.transform.parent);
        Transform modal = popup.transform.Find("Modal");
        Assert.NotNull(modal.GetComponent<BoxCollider>());
        // Sibling index 0 puts the blocker first, behind the popup's own content.
        Assert.Equal(0, modal.GetSiblingIndex());

        PopupManager.RemovePopup(popup, true);
        Engine.Run(30);
        // Unity's == reports a destroyed object as null, which Assert.Null would not detect.
        Assert.True(popup == null);
        Assert.Equal(0, root.transform.childCount);
        Assert.Empty(Engine.Exceptions);
    }
}
