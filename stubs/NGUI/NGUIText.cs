// Stand-in for the NGUI toolkit: NGUIText, text helpers (no font: characters advance by the font size).
using UnityEngine;

public static class NGUIText
{
    /// <summary>Font size set by the last UILabel.UpdateNGUIText call.</summary>
    public static int fontSize = 16;

    /// <summary>Keeps player text from being read as markup. Nothing here reads markup, so the text is returned as it is.</summary>
    public static string EscapeSymbols(string text)
    {
        return text;
    }

    /// <summary>Adds two vertices a character (its left and right edge on the base line) and the character's index.</summary>
    public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
        if (string.IsNullOrEmpty(text)) return;
        float x = 0f;
        for (int i = 0; i < text.Length; i++)
        {
            indices.Add(i);
            verts.Add(new Vector3(x, -fontSize));
            x += fontSize;
            verts.Add(new Vector3(x, -fontSize));
        }
    }
}
