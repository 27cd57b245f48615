// Stand-in for the NGUI toolkit: UITexture, a widget showing a texture (kept, not drawn).
using UnityEngine;

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;

    /// <summary>Sizes the widget to its texture.</summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}
