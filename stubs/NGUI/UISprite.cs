// Stand-in for the NGUI toolkit: UISprite, a widget showing one named sprite of an atlas (the name is kept, nothing is drawn).
using UnityEngine;

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;

    [SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}
