/*
 * Sets up the game from a scene component. Awake fills Config with frame-rate, sleep and
 * screen-scale values measured against a 720-pixel-high reference. Update pumps the socket and
 * update managers every frame and handles Escape on Windows. Focus and pause changes go to
 * GlobalModel observers.
 */
using UnityEngine;

public class Index : MonoBehaviour {

	public bool isObb;

    private bool isEsc;

    // Use this for initialization
    void Awake () {

        // When Config reports a login, setup is skipped and Config keeps its earlier values.
        if (Config.IsLogined)
            return;

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        float screenAspect = (float)Screen.width / Screen.height;
        
        float frameAspect = 16f / 9f;

        Config.Aspect = screenAspect;
        // Example: a 2340x1080 screen gives aspect 2.1667, GameScale 1.2188, ScreenScale 0.6667
        // and RealWidth 1560, while a 1280x720 screen gives 1, 1 and 1280.
        Config.GameScale = screenAspect / frameAspect;

        Config.ScreenScale = 720 / (float)Screen.height;

        Config.RealWidth = (float)System.Math.Round(720 * Screen.width / (float)Screen.height);

        AssetManager.CoroutineBehaviour = this;
        AudioManager.GetInstance().IsMusic = SettingConfig.isOpenMusic;
        AudioManager.GetInstance().IsSound = SettingConfig.isOpenSound;
        Logger.Log("Real Width: " + Config.RealWidth + " Real Height: " + Config.RealHeight + " Scale: " + Config.GameScale);

	}
	
	// Update is called once per frame
	void Update () {

        SocketManager.GetInstance().Update();

        UpdateManager.GetInstance().Update();

        if (Config.Target == PlatformTarget.WINDOWS && !isEsc && Input.GetKey(KeyCode.Escape))
        {
            // The flag is set before the dialog opens, so holding Escape across frames opens only
            // one dialog; any answer other than 1 clears it again.
            isEsc = true;
            Alert.Show("Quit?", string.Empty, 3, null, (int detail) =>
            {
                if (detail == 1)
                {
                    Application.Quit();
                }
                else
                {
                    isEsc = false;
                }
            });
        }
	}

	void Start() {
		if (!isObb) {
			ModuleManager.Show("Load", false);
		}
    }

    void OnApplicationFocus(bool isFocus) {
        ModelManager.GetModel<GlobalModel>().NotifyAnObserver("Focus", isFocus);
    }

    void OnApplicationPause(bool isPause)
    {
        ModelManager.GetModel<GlobalModel>().NotifyAnObserver("Pause", isPause);
    }
}
