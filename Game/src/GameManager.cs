/*
 * Handles reconnecting to the server and returning to the login screen. Logout can first ask for
 * confirmation and signs out of the platform for certain targets. RetrunLogin then resets the
 * global flags, drops module references, disposes the other singletons and reloads the "Main"
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager
{
    private static GameManager mInstance = null;

    public static GameManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        mInstance = null;
    }

    /// <summary>
    /// 重新连接服务器
    /// </summary>
    public void Reconnect()
    {
        SocketManager.GetInstance().Start();

        // After the socket restarts, only a logged-in session is re-entered.
        if (Config.IsLogined)
        {
            LoginModel model = ModelManager.GetModel<LoginModel>();
            model.DoRawEnter();
        }
    }

    public void LogoutAlert(bool isAlert = false)
    {
        // When isAlert is true it logs out at once; when false it asks first and logs out only if
        // the dialog reports detail 1.
        if (isAlert)
        {
            Logout();
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("set_logout"), XmlModel.GetLanguage("com_tips"),
                3, null, delegate(int detail)
            {
                if (detail == 1)
                {
                    Logout();
                }
            });
        }
    }

    /// <summary>
    /// 主界面登出
    /// </summary>
    public void Logout()
    {
        // Only these two platform targets also sign out of the platform service before returning
        // to login.
        if (Config.Target == PlatformTarget.LordenixGoogle || Config.Target == PlatformTarget.LordenixAppStore)
        {
            PlatformManager.GetInstance().Logout();
            GetInstance().RetrunLogin();
        }
        else
        {
            GetInstance().RetrunLogin();
        }
    }

    /// <summary>
    /// 返回到登陆界面
    /// </summary>
    public void RetrunLogin()
    {
        Config.IsInitGame = false;
        Config.IsCheckHot = false;
        Config.IsLogined = false;
        Config.IsDisconnect = false;

        ModuleManager.Parent = null;
        ModuleManager.City = null;
        ModuleManager.Current = null;
        ModuleManager.UIPanel = null;
        ModuleManager.CurDrag = null;

        // Disposed so that each GetInstance after the scene reload builds fresh state.
        ModelManager.DisposeInstance();
        UpdateManager.DisposeInstance();
        SocketManager.DisposeInstance();
        SignManager.DisposeInstance();

        // The scene reload comes last, after all state is cleared.
        SceneManager.LoadScene("Main");
    }
}
