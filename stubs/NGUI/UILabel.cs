// Stand-in for the NGUI toolkit: UILabel, a widget showing text; the text is kept exactly as set (no font, nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Both,
    }

    [SerializeField] string mText = "";

    public int fontSize = 16;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>Hands this label's settings to NGUIText before it measures characters.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = fontSize;
    }

    /// <summary>The [url=...] link under a world position. Without glyph geometry no position lies on a link.</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        return null;
    }
}
