/*
 * Popup that shows a guide speaker's portrait, name and line. Show(int) looks the step up as an
 * XmlGuide; if there is none, it calls the callback at once and shows nothing. Any click on the
 * popup goes to OnClose, which runs the callback once per Show, because mIsClick stays set until
 * the next Show clears it.
 */
using UnityEngine;

public class GuideTalker : Popup
{
    private EventDelegate.Callback mEventHandler;
    private UITexture mBody;
    private UILabel mLbDesc;
    private UILabel mLbName;
    private string mDesc;
    private string mName;
    private string mSkin;
    private bool mIsClick;
    
    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mLbDesc = UnityHelper.GetLabel(transform, "Body/Label");
        // Screens narrower than 1080 units shrink the text label to 580 wide.
        if (Config.RealWidth < 1080)
        {
            mLbDesc.width = 580;
        }
        mLbName = UnityHelper.GetLabel(transform, "Body/Name");
        UIEventListener.Get(gameObject).onClick = (GameObject go) =>
        {
            OnClose();
        };
        base.Start();
    }

    protected override void OnClose()
    {
        if (mEventHandler != null && !mIsClick)
        {
            mIsClick = true;
            mEventHandler();
        }
    }

    protected override void CommitData()
    {
        mLbDesc.text = mDesc;
        mLbName.text = mName;
        // The portrait is reloaded from the Guide sprite path on every commit.
        mBody.mainTexture = AssetManager.LoadTexture(AssetURI.GetSpritePath("Guide",mSkin));
    }

    public void Show(int step, EventDelegate.Callback callback = null)
    {
        XmlGuide xml = XmlModel.Get<XmlGuide>(step);

        if (xml == null)
        {
            if (callback != null)
                callback();
        }
        else
        {
            Show(xml.skin, xml.name, xml.desc, callback);
        }
    }

    public void Show(string skin, string name, string desc, EventDelegate.Callback callback)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        // Name "*" means the player speaks: their nickname wrapped in NGUI color markup, with
        // their avatar ID as the portrait skin.
        if (name == "*")
        {
            mName = "[0088ff]" + GlobalModel.GetUser().nickname + "[-]";
            mSkin = GlobalModel.GetUser().avatarID.ToString();
        }
        else
        {
            mSkin = skin;
            mName = name;
        }
		
        mDesc = desc;
        mIsClick = false;
        mEventHandler = callback;
        InvalidNow();
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }
}
