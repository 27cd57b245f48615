// Stand-in for the NGUI toolkit: UIBasicSprite, the base of sprites and textures with a flip setting.
public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    public Flip flip = Flip.Nothing;
}
