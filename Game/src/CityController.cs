using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 主城: the behaviour of the "City" module, the frame every other screen opens in. Its screen
/// logic (navigation buttons, buffs, task tip, the corner toggles, opening Home) runs in the script
/// library (SLGLibrary.LCityController, through Script.CallMethod). This class holds the navigation
/// buttons and the marks the whole game puts on buttons and buildings: red-dot flags, the marks on
/// home buildings (flag, exclamation, idle), the attack warning and the wall's smoke and fire.
/// </summary>
public class CityController : Script
{
    private static CityController mInstance;

    /// <summary>
    /// Red-dot flags are children of the object they mark, under these names: the usual one on the
    /// right corner, the second one (isLeft) mirrored on the left corner.
    /// </summary>
    private const string FLAG = "Flag";
    private const string FLAG_LEFT = "FlagLeft";

    /// <summary>
    /// Where a mark sits on a home building.
    /// </summary>
    private const float BUILD_FLAG_X = 40f;
    private const float BUILD_FLAG_Y = 80f;

    private const string SMOG = "Smog";
    private const string FIRE = "Fire";

    /// <summary>
    /// The bars that hold the navigation buttons, under the city's UIPanel, and the panel the More
    /// button opens.
    /// </summary>
    private static readonly string[] NAVIGATION_BARS = new string[]
    {
        "UIPanel/AnchorTopRight/Buttons/Navigations",
        "UIPanel/AnchorBottomRight/RNavigations",
        "UIPanel/AnchorBottomRight/Navigations",
        "UIPanel/AnchorBottomRight/MorePanel",
    };

    /// <summary>
    /// 导航按钮: each button's name is the module it opens (and its XmlBuild key).
    /// </summary>
    public GameObject[] mNavigations;

    /// <summary>
    /// The attack warning is kept while no city is open, so a warning pushed before the city opens
    /// still shows; it ends with the city (logout).
    /// </summary>
    private static bool mIsWarning;
    private GameObject mWarning;

    protected void Awake()
    {
        mInstance = this;
        if (mNavigations == null || mNavigations.Length == 0)
        {
            // The view names no navigation buttons: they are the buttons of the navigation bars, and
            // the Home / Expedition pair at the bottom left that SwitchHomeButton swaps.
            List<GameObject> list = new List<GameObject>();
            AddNavigation(list, UnityHelper.GetObject(transform, "UIPanel/AnchorBottomLeft/Home"));
            AddNavigation(list, UnityHelper.GetObject(transform, "UIPanel/AnchorBottomLeft/Expedition"));
            foreach (string path in NAVIGATION_BARS)
            {
                GameObject bar = UnityHelper.GetObject(transform, path);
                if (bar != null)
                {
                    for (int i = 0; i < bar.transform.childCount; i++)
                    {
                        AddNavigation(list, bar.transform.GetChild(i).gameObject);
                    }
                }
            }
            mNavigations = list.ToArray();
        }
    }

    private void AddNavigation(List<GameObject> list, GameObject button)
    {
        if (button != null)
        {
            list.Add(button);
        }
    }

    protected override void Start()
    {
        base.Start();
        // 顶部玩家信息: the top bar (UserController: level, exp, gold, orders, power and the
        // resources) sits on the top left of the city's panel.
        UnityHelper.Get<UserController>(transform, "UIPanel/AnchorTopLeft/UserInfoControl");
        CallMethod("Start");
        if (mIsWarning)
        {
            AddWarning();
        }
    }

    protected void OnDestroy()
    {
        CallMethod("OnDestroy");
        if (mInstance == this)
        {
            mInstance = null;
            mIsWarning = false;
        }
    }

    public GameObject GetNavigationByName(string name)
    {
        for (int i = 0; i < mNavigations.Length; i++)
        {
            if (mNavigations[i] != null && mNavigations[i].name == name)
            {
                return mNavigations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The navigation button of that name; null while the city is not open or when it has none.
    /// </summary>
    public static GameObject GetNavigation(string name)
    {
        if (mInstance == null)
        {
            return null;
        }
        return mInstance.GetNavigationByName(name);
    }

    /// <summary>
    /// Tells the city which screen is shown (HomeType: 0 the home city, 1 the world, mine and place
    /// maps, 2 the expedition, 3 the big map), so it shows the button that leads away from it.
    /// </summary>
    public static void SwitchHome(int type)
    {
        if (mInstance != null)
        {
            mInstance.CallMethod("SwitchHomeButton", type);
        }
    }

    public static void OpenOnlineReward()
    {
        OnlineRewardPopup.Show();
    }

    #region 红点
    /// <summary>
    /// Puts a red-dot flag on target at (x, y): the sprite, and num on it when above 0. A flag
    /// already there is updated. isLeft keeps a second flag, mirrored to (-x, y).
    /// </summary>
    public static void AddFlag(Transform target, float x, float y, string sprite = "flag", int num = 0, bool isLeft = false)
    {
        if (target == null)
        {
            return;
        }
        GameObject flag = GetFlag(target, isLeft);
        if (flag == null)
        {
            flag = NGUITools.AddChild(target.gameObject, AssetManager.LoadAtModule("Flag", "City"));
            flag.name = isLeft ? FLAG_LEFT : FLAG;
        }
        flag.transform.localPosition = new Vector3(isLeft ? -x : x, y);
        UnityHelper.GetSprite(flag, "Sprite").spriteName = sprite;
        UnityHelper.GetLabel(flag, "Label").text = num > 0 ? num.ToString() : string.Empty;
    }

    /// <summary>
    /// The flag on the navigation button of that name (see the other AddFlag).
    /// </summary>
    public static void AddFlag(string name, int num, float x, float y, bool isLeft = false)
    {
        GameObject navigation = GetNavigation(name);
        if (navigation != null)
        {
            AddFlag(navigation.transform, x, y, "flag", num, isLeft);
        }
    }

    public static void RemoveFlag(Transform target, bool isLeft = false)
    {
        if (target == null)
        {
            return;
        }
        GameObject flag = GetFlag(target, isLeft);
        if (flag != null)
        {
            // Hidden at once: Destroy takes effect at the end of the frame, and a HasFlag before
            // then must not see it.
            flag.SetActive(false);
            Object.Destroy(flag);
        }
    }

    public static void RemoveFlag(string name, bool isLeft = false)
    {
        GameObject navigation = GetNavigation(name);
        if (navigation != null)
        {
            RemoveFlag(navigation.transform, isLeft);
        }
    }

    /// <summary>
    /// True when target carries either flag.
    /// </summary>
    public static bool HasFlag(Transform target)
    {
        return target != null && (GetFlag(target, false) != null || GetFlag(target, true) != null);
    }

    public static bool HasFlag(string name)
    {
        GameObject navigation = GetNavigation(name);
        return navigation != null && HasFlag(navigation.transform);
    }

    private static GameObject GetFlag(Transform target, bool isLeft)
    {
        return GetChild(target, isLeft ? FLAG_LEFT : FLAG);
    }
    #endregion

    #region 建筑标记
    /// <summary>
    /// A home building carries one mark at a time, its flag: a plain flag, an exclamation (or
    /// another sprite, e.g. "train"), or an idle animation. RemoveFlag and HasFlag on the
    /// building's transform see it too.
    /// </summary>
    public static void AddBuildFlag(UIHomeBuild build, int num)
    {
        AddBuildExclamation(build, num, "flag");
    }

    public static void AddBuildExclamation(UIHomeBuild build, int num, string sprite)
    {
        if (build != null)
        {
            AddFlag(build.transform, BUILD_FLAG_X, BUILD_FLAG_Y, sprite, num);
        }
    }

    public static void RemoveExclamation(UIHomeBuild build)
    {
        if (build != null)
        {
            RemoveFlag(build.transform);
        }
    }

    /// <summary>
    /// 空闲: the building has nothing to do (anim "sleep"), wounded to heal ("medical") or captives
    /// ("fulu"); the mark plays the sprite animation of that name at (x, y).
    /// </summary>
    public static void AddBuildIdle(UIHomeBuild build, int num, string anim, float x, float y)
    {
        if (build == null)
        {
            return;
        }
        AddFlag(build.transform, x, y, anim, num);
        UnityHelper.Get<UISpriteAnimation>(GetFlag(build.transform, false), "Sprite").namePrefix = anim;
    }

    public static void RemoveIdle(UIHomeBuild build)
    {
        RemoveExclamation(build);
    }
    #endregion

    #region 敌袭警告
    /// <summary>
    /// 敌袭: an enemy army marches on the player's city; the warning shows on the city's panel.
    /// </summary>
    public static void AddWarning()
    {
        mIsWarning = true;
        if (mInstance == null)
        {
            return;
        }
        if (mInstance.mWarning == null)
        {
            mInstance.mWarning = NGUITools.AddChild(UnityHelper.GetObject(mInstance.transform, "UIPanel"), AssetManager.LoadAtModule("Warning", "City"));
            mInstance.mWarning.name = "Warning";
        }
        mInstance.mWarning.SetActive(true);
    }

    public static void RemoveWarning()
    {
        mIsWarning = false;
        if (mInstance != null && mInstance.mWarning != null)
        {
            mInstance.mWarning.SetActive(false);
        }
    }

    /// <summary>
    /// The warning object: null until a warning was shown, inactive while none is.
    /// </summary>
    public static GameObject GetWarning()
    {
        return mInstance == null ? null : mInstance.mWarning;
    }
    #endregion

    #region 城墙起火冒烟
    /// <summary>
    /// 冒烟: the wall is damaged; every home building smokes.
    /// </summary>
    public static void AddAllSmog()
    {
        AddAllEffect(SMOG);
    }

    /// <summary>
    /// 起火: the wall is nearly broken; every home building burns.
    /// </summary>
    public static void AddAllFire()
    {
        AddAllEffect(FIRE);
    }

    public static void RemoveAllSmog()
    {
        RemoveAllEffect(SMOG);
    }

    public static void RemoveAllFire()
    {
        RemoveAllEffect(FIRE);
    }

    /// <summary>
    /// The home city closes: its buildings lose the wall's smoke and fire (CheckWallStatus puts
    /// them back when it opens).
    /// </summary>
    public static void ClearWallStatus()
    {
        RemoveAllSmog();
        RemoveAllFire();
    }

    /// <summary>
    /// The effect (a "Home" asset of that name) on every home building that has none yet; nothing
    /// while the home city is closed.
    /// </summary>
    private static void AddAllEffect(string effect)
    {
        foreach (XmlBuild xml in ModelManager.GetModel<CityModel>().OpenPoints)
        {
            UIHomeBuild build = HomeController.GetBuildByName(xml.key);
            if (build != null && GetChild(build.transform, effect) == null)
            {
                GameObject go = NGUITools.AddChild(build.gameObject, AssetManager.LoadAtModule(effect, "Home"));
                go.name = effect;
            }
        }
    }

    private static void RemoveAllEffect(string effect)
    {
        // The table, not the city model: the home also closes when a return to the login has
        // emptied the models, and a city model made then would keep no buildings
        foreach (XmlBuild xml in XmlModel.GetAll<XmlBuild>())
        {
            UIHomeBuild build = HomeController.GetBuildByName(xml.key);
            if (build != null)
            {
                GameObject go = GetChild(build.transform, effect);
                if (go != null)
                {
                    go.SetActive(false);
                    Object.Destroy(go);
                }
            }
        }
    }

    /// <summary>
    /// The shown child of that name; looks through the children, as Find is a path lookup.
    /// </summary>
    private static GameObject GetChild(Transform target, string name)
    {
        for (int i = 0; i < target.childCount; i++)
        {
            GameObject child = target.GetChild(i).gameObject;
            if (child.name == name && child.activeSelf)
            {
                return child;
            }
        }
        return null;
    }
    #endregion
}
