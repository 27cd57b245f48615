/*
 * Draws one jump button for a special activity, with a background, an icon and a name taken from
 * an XmlNorAtvPointfrom. A click reports the entry's method together with the button's position.
 */
using UnityEngine;
using System.Collections.Generic;

//专属活动的所有跳转按钮渲染器
public class UIActivityNorPointItemRenderer : UIItemRenderer
{
    private const string SpriteBackgroundName = "point_from_bg"; //背景图片精灵名称
    private const string SpriteIconName = "point_from_Icon";     //图标精灵名称

    [Tooltip("背景图片精灵")]
    [SerializeField]
    private UISprite mSptBackground;

    [Tooltip("图标精灵")]
    [SerializeField]
    private UISprite mSptIcon;

    [Tooltip("名称标签")]
    [SerializeField]
    private UILabel mLbName;

    protected override void Start()
    {
        // The handler receives "ClickOpenViewTip" and a pair made of the methor string and this
        // renderer's world position.
        UIEventListener.Get(this.gameObject).onClick = (go) =>
        {
           if (eventHandler != null)
           {   //返回方法和该渲染器对应的回调坐标
              eventHandler.Invoke("ClickOpenViewTip", new KeyValuePair<string, Vector3>((mData as XmlNorAtvPointfrom).methor, this.transform.position));
           }
       };
        base.Start();
    }

    protected override void CommitData()
    {
        XmlNorAtvPointfrom value = mData as XmlNorAtvPointfrom;
        // Sprite names are the prefix followed by the id, so id 3 gives "point_from_bg3" and
        // "point_from_Icon3".
        mSptBackground.spriteName = string.Format("{0}{1}", UIActivityNorPointItemRenderer.SpriteBackgroundName, value.id);
        mSptIcon.spriteName = string.Format("{0}{1}", UIActivityNorPointItemRenderer.SpriteIconName, value.id);
        // The icon is resized to its sprite's native size, because each id's art may differ.
        mSptIcon.MakePixelPerfect();
        mLbName.text = value.name;
    }
}
