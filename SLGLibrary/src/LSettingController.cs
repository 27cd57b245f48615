/*
 * At Start, fills the host SettingController, reached through mScript, with three tabs: game, push
 * and gold-confirm settings, each given a localized title, a sprite name and its view.
 */
namespace SLGLibrary
{
    class LSettingController : LSharpBehaviour
    {
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }
        protected override void Start()
        {
            SettingController parent = this.mScript as SettingController;
            parent.AddView(XmlModel.GetLanguage("com_game"), "menu_shezhi", parent.GameView);
            parent.AddView(XmlModel.GetLanguage("com_push"), "menu_shezhituisong", parent.PushView);
            parent.AddView(XmlModel.GetLanguage("set_goldTitle"), "menu_zaiciqueren", parent.GoldView);

        }
    }
}
