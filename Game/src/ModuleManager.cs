/*
 * Opens and closes UI modules. It keeps static references to the city view, its UI panel, the
 * current normal module and the current drag module. Show loads a module prefab and reads its
 * Controller flags to choose between drag and normal handling. It then instantiates the module
 * through PopupManager and hides or shows the city to match. Hide reverses this with a fade and
 * shrink when a city exists, and both Show overloads unload unused assets once a module is shown.
 */
using UnityEngine;

public class ModuleManager
{
    /// <summary>
    /// Parent for non-full modules opened by Show(name).
    /// </summary>
    public static Transform Parent;
    public static GameObject City;
    /// <summary>
    /// The module opened by Show(name) outside drag mode; Hide() closes it.
    /// </summary>
    public static GameObject Current;
    public static GameObject UIPanel;
    /// <summary>
    /// The drag-type module on display, tracked apart from Current and skipped by Hide.
    /// </summary>
    public static GameObject CurDrag;

    /// <summary>
    /// 根据名称实例化模块并显示，用于主项目中
    /// </summary>
    /// <param name="name"></param>
    public static void Show(string name, bool anim = false)
    {
        // An empty name, or the name of the module already showing, is a no-op.
        if (name == string.Empty || (Current != null && Current.name == name))
            return;

        if (Current != null)
        {
            Controller controller = Current.GetComponent<Controller>();
            // The current module is closed only if it has no Controller or its isCorss flag is
            // set; otherwise Current still refers to it until it is overwritten below.
            if (controller == null || controller.isCorss)
            {
                Hide(Current, true);
                Current = null;
            }
        }

        // A drag module already open under this name isn't reopened.
        if (CurDrag != null && CurDrag.name == name)
            return;

        GameObject prefab = AssetManager.LoadModulePrefab(name);
        if (prefab != null)
        {
            Controller ctl = prefab.GetComponent<Controller>();
            // A prefab without a Controller is not shown.
            if (ctl == null)
                return;

            if (ctl.isDrag)
            {
                // Drag modules open inside CloudAlert's callback, replacing any previous drag
                // module, and are parented under the city when one exists.
                CloudAlert.Show(() =>
                {
                    if (CurDrag != null)
                    {
                        PopupManager.RemovePopup(CurDrag, true);
                    }

                    GameObject go = GameObject.Instantiate(prefab) as GameObject;
                    go.name = name;
                    CurDrag = go;

                    PopupManager.AddPopup(CurDrag, false, false, City == null ? null : City.transform);
                }, false, null, 0.7f);
            }
            else
            {
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                go.name = name;
                Current = go;

                // isDrag is false in this branch, so the parent is Parent for non-full modules and
                // null for full ones. Non-full modules are also made modal.
                PopupManager.AddPopup(Current, !ctl.isFull, !ctl.isFull, City != null && ctl.isDrag ? City.transform : (!ctl.isFull ? Parent : null));
                if (City != null)
                {
                    // Full-screen modules hide the city; other modules leave it visible behind
                    // them.
                    City.SetActive(!ctl.isFull);

                    if (anim)
                    {
                        // The child "Sprite" stays hidden during the scale-in and is shown again
                        // when the tween ends.
                        GameObject overlay = UnityHelper.GetObject(Current, "Sprite");
                        if (overlay != null)
                        {
                            overlay.SetActive(false);
                        }

                        // Fades from 0 to 1 over 0.2 s while scaling from zero to full size over
                        // 0.25 s.
                        TweenAlpha.Begin(Current, 0.2f, 1).from = 0;

                        TweenScale scale = TweenScale.Begin(Current, 0.25f, Vector3.one);
                        scale.from = Vector3.zero;

                        EventDelegate.Add(scale.onFinished, () =>
                        {
                            if (overlay != null)
                            {
                                overlay.SetActive(true);
                            }
                        });
                    }
                    // The city's UI panel is hidden whenever a normal module opens over a city,
                    // full-screen or not.
                    UIPanel.SetActive(false);
                }
            }
        }
        else
        {
            // Names with no prefab fall back to these fixed actions; any other unknown name does
            // nothing.
            switch (name)
            {
                case "OnlineReward":
                    CityController.OpenOnlineReward();
                    break;
                case "FamilyAssist":
                    if (GlobalModel.GetUser().family_id <= 0)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("com_firstjoin"), null, 1.5f, 0x378);
                    }
                    else
                    {
                        FamilyAssistPopup.Show(null, null);
                    }
                    break;
            }
        }

        // Frees assets left over from the module that was closed.
        AssetManager.UnloadUnsed();
    }

    public static GameObject Show(string name, Transform parent, bool hideCity = false, bool isModal = true)
    {
        GameObject prefab = AssetManager.LoadModulePrefab(name);
        if (prefab != null)
        {
            Controller ctl = prefab.GetComponent<Controller>();
            // Drag modules can't be opened this way and give null.
            if (ctl != null && ctl.isDrag)
            {
                return null;
            }

            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.name = name;
            // Not recorded in Current, so Hide() without arguments won't close it.
            PopupManager.AddPopup(go, isModal, false, parent);

            if (hideCity && City != null)
            {
                City.SetActive(false);
            }

            AssetManager.UnloadUnsed();
            return go;
        }

        return null;
    }

    public static void Hide(GameObject module, bool showCity = true)
    {
        // Drag modules are never closed here.
        if (module == null || module == CurDrag)
            return;

        if (module == Current)
        {
            Current = null;
        }

        if (showCity && City != null)
        {
            City.SetActive(true);
            // UIPanel is shown along with City, restoring what Show hid.
            UIPanel.SetActive(true);
        }
        if (City != null)
        {
            TweenAlpha.Begin(module, 0.2f, 0f);

            GameObject overlay = UnityHelper.GetObject(module, "Sprite");
            if (overlay != null)
            {
                overlay.SetActive(false);
            }

            // Fades to 0 over 0.2 s and shrinks over 0.25 s. The popup is removed only after the
            // shrink finishes, and the handler runs once.
            EventDelegate.Add(TweenScale.Begin(module, 0.25f, Vector3.zero).onFinished, () =>
                {
                    PopupManager.RemovePopup(module, true);
                }, true);
        }
        else
        {
            // Without a city there is no animation, and the module is removed at once.
            PopupManager.RemovePopup(module, true);
        }
    }

    public static void Hide()
    {
        Hide(Current, true);
    }
}
