/*
 * Shows a reconnect overlay held by one static instance. After a short delay it reveals the alert.
 * When checking is on, it also starts a timeout that either retries the connection or reports a
 * disconnect. Hide deactivates it and cancels the delay held in mDelay.
 */
using UnityEngine;

public class ConnectAlert : MonoBehaviour
{
    private bool mCheck = true;

    public GameObject alert;
    public UILabel tips;
    public GameObject tipsBg;

    private UIDelayCall mDelay;
    private static ConnectAlert mInstance;
    /// <summary>
    /// This counter is static, so retries add up across every Show. It is reset only when it passes
    /// Config.RenetCount; with a limit of 3, the fourth timeout calls OnDisconnected.
    /// </summary>
    private static int ReconnectCount = 0;

    private void Open(bool check, float time)
    {
        mCheck = check;
        gameObject.SetActive(true);
        mDelay = UIDelayCall.Begin(gameObject, time, DelayShow);
    }
    private void DelayShow()
    {
        if (mCheck)
        {
            // mDelay now points at the timeout, so Close cancels it rather than the show delay
            // that has already finished.
            mDelay = UIDelayCall.Begin(gameObject, Config.Timeout, Timeout);
            UIDelayCall.Begin(tips.gameObject, Config.RenetTips, ShowTips);            
        }
        alert.SetActive(true);
    }

    private void Timeout()
    {
        Logger.Log("连接超时......");
        ReconnectCount++;
        if (ReconnectCount > Config.RenetCount)
        {
            ReconnectCount = 0;
            SocketManager.GetInstance().OnDisconnected();
        }
        else
        {
            SocketManager.GetInstance().Stop(false);
            GameManager.GetInstance().Reconnect();
        }
    }

    private void ShowTips()
    {
        tips.text = XmlModel.GetLanguage("com_wangluobujie");
        tipsBg.SetActive(true);
    }

    private void Close()
    {
        gameObject.SetActive(false);
        alert.SetActive(false);
        mDelay.enabled = false;
        mDelay.onFinished = null;
        tips.text = string.Empty;
        tipsBg.SetActive(false);
    }

    public static void Show(bool check = true, float time = 1.0f)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtCommon("ConnectAlert");
            GameObject agent = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(agent, true, false, null);
            mInstance = agent.GetComponent<ConnectAlert>();
        }
        mInstance.Open(check, time);
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
