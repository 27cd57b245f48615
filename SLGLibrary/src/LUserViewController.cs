/*
 * Shows the signed-in user's nickname and the login channel's name under localized captions, and
 * wires two buttons: one opens the bind-account popup, and the other calls GameManager's logout
 * alert.
 */
namespace SLGLibrary
{
    class LUserViewController : LSharpBehaviour
    {
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }
        protected override void Start()
        {
            UILabel lbAccount = UnityHelper.GetLabel(this.transform, "lbAccount");
            lbAccount.text = XmlModel.GetLanguage("set_currentaccount") + GlobalModel.GetUser().nickname;

            UILabel lbServer = UnityHelper.GetLabel(this.transform, "lbServer");
            // The server line shows the server (channel) logged into.
            lbServer.text = XmlModel.GetLanguage("set_currentserver") + ModelManager.GetModel<LoginModel>().ChannelValue.name;

            UILabel lbBindAccount = UnityHelper.GetLabel(this.transform, "btnBindAccount/lbBindAccount");
            lbBindAccount.text = XmlModel.GetLanguage("set_bindaccount");

            UILabel lbChangeServer = UnityHelper.GetLabel(this.transform, "btnChangeServer/lbChangeServer");
            lbChangeServer.text = XmlModel.GetLanguage("set_changeserver");

            UIButton btnBindAccount = UnityHelper.Get<UIButton>(transform, "btnBindAccount");
            // Each button plays the shared button sound before acting.
            EventDelegate.Add(btnBindAccount.onClick, delegate()
            {
                AudioManager.PlayButtonSound();
                // The popup opens under this view's transform.
                BindAccountPopup.Show(transform, 0);
            });

            UIButton btnChangeServer = UnityHelper.GetButton(transform, "btnChangeServer");
            EventDelegate.Add(btnChangeServer.onClick, delegate()
            {
                AudioManager.PlayButtonSound();
                // Changing server is handled by GameManager's logout alert, with false passed,
                // rather than inside this view.
                GameManager.GetInstance().LogoutAlert(false);
            });
        }
    }
}
