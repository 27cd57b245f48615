// Stand-in for the NGUI toolkit: UISpriteData, one named sprite of an atlas.
public class UISpriteData
{
    public string name;
}
