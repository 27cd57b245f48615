/*
 * Shows the hero just summoned. Show creates a new popup from the Tavern prefab, stores the hero
 * id and requests a refresh. CommitData then loads the XmlHero entry and sets the body texture at
 * native pixel size and the name label. Finally it scales the art from 3 down to 1.5 over 0.3
 * seconds with ease-in. A hero id of 0 means no data, so the reset in OnClose makes later
 * refreshes do nothing.
 */
using UnityEngine;

public class TavernSummonSuccessPopup : Popup
{

    private UITexture mBodyRender;
    private UILabel mLblSuccess;

    private int mData;

    private XmlHero mXml;

    private BattleShaker mShaker;
    protected override void Start()
    {
        Transform light = UnityHelper.GetObject(transform, "Light").transform;
        mBodyRender = UnityHelper.Get<UITexture>(light, "Body");
        mLblSuccess = UnityHelper.GetLabel(transform, "Text/summonSuccess");
        // The shaker is taken from the same "Light" object that parents the body texture.
        mShaker = light.GetComponent<BattleShaker>();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != 0)
        {
            mXml = XmlModel.Get<XmlHero>(mData);
            mBodyRender.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(mXml.body_photo_id));
            mBodyRender.MakePixelPerfect();
            mLblSuccess.text = mXml.name;
            AnimateBody();
        }
    }
    private void OnClick()
    {
        OnClose();
    }


    private void AnimateBody()
    {
        mBodyRender.transform.localScale = new Vector3(3f, 3f, 1f);
        TweenScale ts = TweenScale.Begin(mBodyRender.gameObject, 0.3f, new Vector3(1.5f, 1.5f, 1));
        ts.method = UITweener.Method.EaseIn;
    }

    private int Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        mData = 0;
    }

    public static void Show(int heroId)
    {
        GameObject go = AssetManager.LoadAtModule("TavernSummonSuccessPopup", "Tavern");
        GameObject content = GameObject.Instantiate(go) as GameObject;
        TavernSummonSuccessPopup popup = content.GetComponent<TavernSummonSuccessPopup>();
        PopupManager.AddPopup(content, true, true, null);
        popup.mData = heroId;
        popup.InvalidNow();
    }
}
