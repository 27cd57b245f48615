/// <summary>
/// Language table row of key and value, plus two static helpers. SwitchLanguage maps an English
/// language name to a short code, and IsHasThisLanguage accepts exactly the codes that
/// SwitchLanguage can return. Keep both switch lists in step when adding a language, or a produced
/// code will be rejected.
/// </summary>
[TConfigPath("XMLTnewlang")]
public class XmlLanguage
{
    public string key;
    public string value;

    public static string SwitchLanguage(string language)
    {
        // Unknown or null names fall back to "en", so the result is always one of the nine codes
        // listed.
        string result = "en";
        string text = language;
        if (text != null)
        {
            switch (text)
            {
                case "English":
                    result = "en";
                    break;
                case "German":
                    result = "de";
                    break;
                case "French":
                    result = "fra";
                    break;
                case "Portuguese":
                    result = "pt";
                    break;
                case "Russian":
                    result = "ru";
                    break;
                case "Polish":
                    result = "pl";
                    break;
                case "Turkish":
                    result = "tur";
                    break;
                case "Thai":
                    result = "th";
                    break;
                case "Spanish":
                    result = "spa";
                    break;
            }
        }
        return result;
    }

    public static bool IsHasThisLanguage(string language)
    {
        // Only the nine codes produced by SwitchLanguage pass. The match is case-sensitive, so
        // "EN" is rejected, and null returns false.
        bool result = false;
        string text = language;
        if (text != null)
        {
            switch (text)
            {
                case "en":
                case "de":
                case "fra":
                case "pt":
                case "ru":
                case "pl":
                case "tur":
                case "th":
                case "spa":
                    result = true;
                    break;
            }
        }
        return result;
    }
}
