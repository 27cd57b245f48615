// Stand-in for the NGUI toolkit: ByteReader, reading a text asset's lines as "key = value" pairs.
using System.Collections.Generic;
using UnityEngine;

public class ByteReader
{
    private readonly string[] mLines;

    public ByteReader(TextAsset asset)
    {
        mLines = asset.text.Split('\n');
    }

    /// <summary>
    /// One entry per "key = value" line, both sides trimmed; blank lines, lines without '=' and
    /// lines starting with "//" are skipped, and a later key replaces an earlier one.
    /// </summary>
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string raw in mLines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//")) continue;
            int equals = line.IndexOf('=');
            if (equals < 0) continue;
            dict[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
        }
        return dict;
    }
}
