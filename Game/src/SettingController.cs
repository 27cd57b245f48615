/// <summary>
/// 设置面板
/// </summary>
public class SettingController : Window
{
    public UnityEngine.GameObject GameView;
    public UnityEngine.GameObject UserView;
    public UnityEngine.GameObject PushView;
    public UnityEngine.GameObject GoldView;
    public UnityEngine.GameObject InvideView;
    public UnityEngine.GameObject BlackMemberView;

    /// <summary>
    /// Loads six views but registers only four as tabs, each with a localized title and an icon
    /// name. UserView and InvideView are loaded into their fields without being added.
    /// </summary>
    protected override void InitView()
    {
        GameView = Load("GameView");
        UserView = Load("UserView");
        PushView = Load("PushView");
        GoldView = Load("GoldView");
        InvideView = Load("InvideView");
        BlackMemberView = Load("BlackMemberView");
        AddView(XmlModel.GetLanguage("com_game"), "menu_shezhi", GameView);
        AddView(XmlModel.GetLanguage("com_push"), "menu_shezhituisong", PushView);
        AddView(XmlModel.GetLanguage("set_goldTitle"), "menu_zaiciqueren", GoldView);
        AddView(XmlModel.GetLanguage("set_heimingdan"), "menu_heimingdan", BlackMemberView);
    }

    protected override void OnDestroy()
    {
        // Saves settings before the base teardown, so changes made through SettingConfig while the
        // window was open are kept when it closes.
        SettingConfig.SaveAll();
        base.OnDestroy();
    }
}
