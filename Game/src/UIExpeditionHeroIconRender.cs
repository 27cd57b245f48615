/*
 * Shows a hero icon on a frame chosen by star count, opens the hero info popup on click, and fades
 * when its trigger meets a building from another group.
 */
using UnityEngine;


class UIExpeditionHeroIconRender : UIItemRenderer
{
    UITexture mPanel;
    UIHeroItemRenderer mHero;

    protected override void Start()
    {
        mPanel = UnityHelper.Get<UITexture>(transform, "Texture");
        mHero = UnityHelper.Get<UIHeroItemRenderer>(transform, "HeroItemRender");
        base.Start();
    }

    protected override void CommitData()
    {
        var xml = mData as XmlHero;

        // Four stars use panel3, five stars panel1, and any other count panel4.
        var strPanel = "panel4";
        if (xml.star == 4)
        {
            strPanel = "panel3";
        }
        else if (xml.star == 5)
        {
            strPanel = "panel1";
        }
        mPanel.mainTexture = AssetManager.LoadTexture(AssetURI.GetSpritePath("Image", strPanel));
        mHero.Data = xml;
    }

    void OnClick()
    {
        ExpeditionHeroInfoPopup.Show(mData as XmlHero);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Build")
        {
            var group = other.transform.parent;
            if (group != this.transform.parent)
            {
                var nowBuild = group.GetComponent<UIExpeditionItemRenderer>();
                var data = nowBuild.Data as NpcListValue;
                // A building with show 1 dims this icon to half alpha and turns off its collider.
                if (data.show == 1)
                {
                    var panel = GetComponent<UIPanel>();
                    panel.alpha = 0.5f;
                    var collider = GetComponent<BoxCollider>();
                    collider.enabled = false;
                }
            }
        }
    }
}
