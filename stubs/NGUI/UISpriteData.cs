// Stand-in for the NGUI toolkit: UISpriteData, one named sprite of an atlas.
[System.Serializable]
public class UISpriteData
{
    public string name;
}
