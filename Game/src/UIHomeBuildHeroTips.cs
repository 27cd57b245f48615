using UnityEngine;

/// <summary>
/// 英雄招募提示: the bubble over the Tavern when a hero's pieces are enough to recruit him. Its data
/// is that hero (XmlHero); a click opens the hero pieces page of the Generals window, where pieces
/// are turned into heroes.
/// </summary>
public class UIHomeBuildHeroTips : UIScriptBehaviour
{
    private UISprite mIcon;
    private UILabel mLbName;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        UIEventListener.Get(gameObject).onClick = OnClickTips;
        base.Start();
    }

    protected override void CommitData()
    {
        XmlHero hero = mData as XmlHero;
        if (hero != null)
        {
            mIcon.spriteName = hero.head_photo_id;
            mLbName.text = hero.name;
        }
    }

    private void OnClickTips(GameObject go)
    {
        AudioManager.PlayButtonSound();
        Window.Show("Generals", 1);
    }
}
