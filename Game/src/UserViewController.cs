/*
 * Builds the account-management panel. On Start it fills the account label from the current user's
 * nickname and the server label from the login model's channel name, localizes two button
 * captions, and wires both buttons. Bind Account opens BindAccountPopup under this panel's
 * transform. Change Server calls the game manager's logout alert with false.
 */
using UnityEngine;

/// <summary>
/// 账号管理界面
/// </summary>
public class UserViewController : Script
{
    #region Mono
    protected override void Start()
    {
        base.Start();
        UILabel lbAccount = UnityHelper.GetLabel(transform, "lbAccount");
        // The localized prefix and the nickname are joined with no separator, so any spacing must
        // come from the language text.
        lbAccount.text = XmlModel.GetLanguage("set_currentaccount") + GlobalModel.GetUser().nickname;
        UILabel lbServer = UnityHelper.GetLabel(transform, "lbServer");
        // The server line shows the server (channel) logged into.
        lbServer.text = XmlModel.GetLanguage("set_currentserver") + ModelManager.GetModel<LoginModel>().ChannelValue.name;

        UILabel lbBindAccount = UnityHelper.GetLabel(transform, "btnBindAccount/lbBindAccount");
        lbBindAccount.text = XmlModel.GetLanguage("set_bindaccount");
        UILabel lbChangeServer = UnityHelper.GetLabel(transform, "btnChangeServer/lbChangeServer");
        lbChangeServer.text = XmlModel.GetLanguage("set_changeserver");

        UIButton btnBindAccount = UnityHelper.Get<UIButton>(transform, "btnBindAccount");
        EventDelegate.Add(btnBindAccount.onClick, () =>
            {
                AudioManager.PlayButtonSound();
                // Always opens in the NotBind state.
                BindAccountPopup.Show(transform, BindAccountPopup.NotBind);
            });

        UIButton btnChangeServer = UnityHelper.GetButton(transform, "btnChangeServer");
        EventDelegate.Add(btnChangeServer.onClick, () =>
            {
                AudioManager.PlayButtonSound();
                GameManager.GetInstance().LogoutAlert(false);

            });
    }
    #endregion
}
