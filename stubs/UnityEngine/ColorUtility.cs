// Stand-in for the Unity engine: ColorUtility (parses html colour strings "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA").
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        /// <summary>Parses "#" followed by 3, 4, 6 or 8 hex digits; on failure returns false and color is default.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (htmlString == null || htmlString.Length < 2 || htmlString[0] != '#') return false;
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                string wide = string.Empty;
                for (int i = 0; i < hex.Length; i++) wide += new string(hex[i], 2);
                hex = wide;
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            uint value;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value)) return false;
            if (hex.Length == 6) value = (value << 8) | 0xFF;
            color = new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }
}
