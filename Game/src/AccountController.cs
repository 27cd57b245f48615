/*
 * Runs a popup with a login panel and a register panel. Start fills labels and input hints from
 * language strings, prefills the login fields from PlayerPrefs, wires the button clicks, and
 * subscribes to three LoginModel notifications that OnDestroy removes again. Login validates the
 * fields and hands them to the model; on LoginSucceed the credentials are saved and the popup
 * closes. Registration validates and calls the model, and RegisterSucceed copies the new
 * credentials into the login form and logs in at once, so a successful registration ends the same
 * way as a login.
 */
using UnityEngine;

public class AccountController : Script
{
    private GameObject mLogin;
    private GameObject mRegister;
    private UIInput mLoginUsername;
    private UIInput mLoginPassword;
    private UIInput mRegisterUsername;
    private UIInput mRegisterPassword1;
    private UIInput mRegisterPassword2;
    private LoginModel mModel;

    /// <summary>
    /// OnDestroy removes exactly these three observer pairs, so any AddObserver added here needs a
    /// matching RemoveObserver there.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mModel = ModelManager.GetModel<LoginModel>();
        mModel.AddObserver("LoginSucceed", OnLoginSucceed);
        mModel.AddObserver("RegisterSucceed", OnRegisterSucceed);
        mModel.AddObserver("RegisterFailed", OnRegisterFailed);
        mLogin = UnityHelper.GetObject(transform, "Login");
        UnityHelper.GetLabel(mLogin, "Title").text = XmlModel.GetLanguage("login_login");
        UnityHelper.GetLabel(mLogin, "Form/Username/Label").text = XmlModel.GetLanguage("login_account");
        UnityHelper.GetLabel(mLogin, "Form/Password/Label").text = XmlModel.GetLanguage("login_password");
        UnityHelper.GetLabel(mLogin, "Register/Label").text = XmlModel.GetLanguage("login_register");
        UnityHelper.GetLabel(mLogin, "Login/Label").text = XmlModel.GetLanguage("login_login");
        mLoginUsername = UnityHelper.Get<UIInput>(mLogin, "Form/Username/Input");
        mLoginUsername.defaultText = XmlModel.GetLanguage("login_inputaccount");
        mLoginPassword = UnityHelper.Get<UIInput>(mLogin, "Form/Password/Input");
        mLoginPassword.defaultText = XmlModel.GetLanguage("login_inputpassword");

        // These keys are written by OnLoginSucceed. GetString returns an empty string for a key
        // that was never set, so on a first run the fields start empty and OnLogin rejects them
        // until the user types.
        mLoginUsername.value = PlayerPrefs.GetString("username");
        mLoginPassword.value = PlayerPrefs.GetString("password");

        mRegister = UnityHelper.GetObject(transform, "Register");
        UnityHelper.GetLabel(mRegister, "Title").text = XmlModel.GetLanguage("login_register");
        UnityHelper.GetLabel(mRegister, "Form/Username/Label").text = XmlModel.GetLanguage("login_account");
        UnityHelper.GetLabel(mRegister, "Form/Password1/Label").text = XmlModel.GetLanguage("login_password");
        UnityHelper.GetLabel(mRegister, "Form/Password2/Label").text = XmlModel.GetLanguage("login_confirmpassword");
        UnityHelper.GetLabel(mRegister, "Register/Label").text = XmlModel.GetLanguage("login_register");
        mRegisterUsername = UnityHelper.Get<UIInput>(mRegister, "Form/Username/Input");
        mRegisterUsername.defaultText = XmlModel.GetLanguage("login_inputaccount");
        mRegisterPassword1 = UnityHelper.Get<UIInput>(mRegister, "Form/Password1/Input");
        mRegisterPassword1.defaultText = XmlModel.GetLanguage("login_inputpassword");
        mRegisterPassword2 = UnityHelper.Get<UIInput>(mRegister, "Form/Password2/Input");
        mRegisterPassword2.defaultText = XmlModel.GetLanguage("login_inputpassword");

        // Both panels have a child named Register. registerBtn on the login panel only switches
        // panels, while registerBtn1 on the register panel submits the form.
        UIButton loginBtn = UnityHelper.GetButton(mLogin, "Login");
        UIButton registerBtn = UnityHelper.GetButton(mLogin, "Register");
        UIButton registerBtn1 = UnityHelper.GetButton(mRegister, "Register");
        UIButton closeBtn = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(loginBtn.onClick, OnLogin);
        EventDelegate.Add(registerBtn.onClick, OnRegister);
        EventDelegate.Add(registerBtn1.onClick, OnRegisterLogin);
        EventDelegate.Add(closeBtn.onClick, OnClose);
    }

    private void OnDestroy()
    {
        mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
        mModel.RemoveObserver("RegisterSucceed", OnRegisterSucceed);
        mModel.RemoveObserver("RegisterFailed", OnRegisterFailed);
    }

    /// <summary>
    /// The payload is the account that just logged in. Saving its fields lets the next Start
    /// prefill the login form, and the popup then closes.
    /// </summary>
    private void OnLoginSucceed(object data)
    {
        AccountValue value = data as AccountValue;
        PlayerPrefs.SetString("username", value.username);
        PlayerPrefs.SetString("password", value.password);
        OnClose();
    }

    /// <summary>
    /// The payload text is shown as a short alert. The register fields are copied into the login
    /// fields before they are cleared, because OnLogin reads only the login inputs; its success
    /// then closes the popup.
    /// </summary>
    private void OnRegisterSucceed(object data)
    {
        string value = data.ToString();
        LabelAlert.Show(value, null, 1.5f, 888);
        mLoginUsername.value = mRegisterUsername.value;
        mLoginPassword.value = mRegisterPassword1.value;
        mRegisterUsername.value = string.Empty;
        mRegisterPassword1.value = string.Empty;
        mRegisterPassword2.value = string.Empty;
        OnLogin();
    }

    /// <summary>
    /// The payload is shown as an alert, and the register form keeps its values so the user can
    /// correct them.
    /// </summary>
    private void OnRegisterFailed(object data)
    {
        string value = data.ToString();
        Alert.Show(value);
    }

    /// <summary>
    /// An empty username or password is rejected before the model is contacted. On the AppStore
    /// target, the account is stored on the model before the platform login starts, so that login
    /// has it to work with. Other targets pass the account straight to DoLogin.
    /// </summary>
    private void OnLogin()
    {
        var value = new AccountValue();
        value.username = mLoginUsername.value;
        value.password = mLoginPassword.value;
        if (value.username.Length == 0 || value.password.Length == 0)
        {
            Alert.Show("账号或密码不能为空!!");
            return;
        }
        if (Config.Target == PlatformTarget.AppStore)
        {
            mModel.SetAccount(value);
            mModel.DoPlatformLogin(string.Empty); //账号登录，不带token
        }
        else
        {
            mModel.DoLogin(value);
        }
    }

    /// <summary>
    /// This only swaps panel visibility; the register inputs keep whatever they held.
    /// </summary>
    private void OnRegister()
    {
        mLogin.SetActive(false);
        mRegister.SetActive(true);
    }

    /// <summary>
    /// In debug builds only the username is checked, and both password fields are overwritten with
    /// a fixed test password before a test registration. Otherwise the username and first password
    /// must be non-empty and both passwords must match. After that, the AppStore target uses
    /// DoRegister and every other target uses DoTestRegister.
    /// </summary>
    private void OnRegisterLogin()
    {
        if (Config.IsDebug)
        {
            if (mRegisterUsername.value.Length == 0)
            {
                Alert.Show("账号不能为空！");
                return;
            }
            mRegisterPassword1.value = "123456";
            mRegisterPassword2.value = "123456";
            mModel.DoTestRegister(mRegisterUsername.value, mRegisterPassword1.value);
        }
        else
        {
            if (mRegisterUsername.value.Length == 0 || mRegisterPassword1.value.Length == 0)
            {
                Alert.Show("账号或密码不能为空！");
                return;
            }
            if (mRegisterPassword1.value != mRegisterPassword2.value)
            {
                Alert.Show("两次密码不一致！");
                return;
            }
            if (Config.Target == PlatformTarget.AppStore)
            {
                mModel.DoRegister(mRegisterUsername.value, mRegisterPassword1.value);
            }
            else
            {
                mModel.DoTestRegister(mRegisterUsername.value, mRegisterPassword1.value);
            }
        }
    }

    /// <summary>
    /// Removes this window's own GameObject through the popup manager. Both the close button and a
    /// successful login end here.
    /// </summary>
    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// This is the static entry point. It loads the AccountWindow prefab from the Login module,
    /// instantiates it and adds it as a popup under parent.
    /// </summary>
    public static void Show(Transform parent)
    {
        GameObject prefab = AssetManager.LoadAtModule("AccountWindow", "Login");
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(obj, true, true, parent);
    }
}
