// Stand-in for the Unity player's screen: the open hierarchy as text, with what each label, button and input shows.
using System.Text;
using UnityEngine;

public static class PlayerScreen
{
    /// <summary>
    /// The active objects of the scene, one a line, indented two spaces a level:
    /// name, then "text" of a UILabel, [button: label text] (or [button off: ...] when disabled),
    /// [input: value], [toggle: on] or [toggle: off]. Reading it makes nothing (no placeholder part is made).
    /// </summary>
    public static string Print()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in Engine.Roots) Print(root, 0, sb);
        return sb.ToString();
    }

    private static void Print(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return;
        sb.Append(' ', depth * 2).Append(go.name);
        foreach (UILabel label in go.GetComponents<UILabel>())
        {
            sb.Append(" \"").Append(OneLine(label.text)).Append('"');
        }
        foreach (UIButton button in go.GetComponents<UIButton>())
        {
            UILabel label = FirstLabel(go);
            sb.Append(button.isEnabled ? " [button: " : " [button off: ").Append(label != null ? OneLine(label.text) : string.Empty).Append(']');
        }
        foreach (UIInput input in go.GetComponents<UIInput>())
        {
            sb.Append(" [input: ").Append(OneLine(input.value)).Append(']');
        }
        foreach (UIToggle toggle in go.GetComponents<UIToggle>())
        {
            sb.Append(toggle.value ? " [toggle: on]" : " [toggle: off]");
        }
        sb.Append('\n');
        for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, depth + 1, sb);
    }

    // The first label of the object or its active children (GetComponentsInChildren would make one in a placeholder).
    private static UILabel FirstLabel(GameObject go)
    {
        UILabel[] labels = go.GetComponents<UILabel>();
        if (labels.Length > 0) return labels[0];
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            UILabel label = child.activeSelf ? FirstLabel(child) : null;
            if (label != null) return label;
        }
        return null;
    }

    private static string OneLine(string s)
    {
        return s == null ? string.Empty : s.Replace("\r", "").Replace("\n", "\\n");
    }
}
