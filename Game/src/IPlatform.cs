/// <summary>
/// A sign-in and store SDK as PlatformManager drives it; answers come back through Handler.
/// </summary>
public interface IPlatform
{
    TypeEventHandler Handler { set; }

    void U3DSDKInit();

    void U3DSDKLogin(string loginType = "");

    void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "");

    void U3DSDKToolBar(string type = "");

    void U3DSDKCenter(string type = "");

    void U3DSDKLogout();

    void U3DSDKExit();

    void U3DSDKExtraFuntion(string arg = "");

    void U3DTracking(int type = 0);

    void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "");
}
