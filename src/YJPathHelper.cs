/*
 * String helpers for slash-separated object and resource paths.
 */
using UnityEngine;

public static class YJPathHelper
{
    //从根节点开始的完整路径,例如 Canvas/Normal/PlayPanel/Content
    public static string GetFullPath(Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            // Each step prepends one ancestor's name, walking up until there is no parent.
            path = p.name + "/" + path;
        }
        return path;
    }

    public static string JoinPath(string a, string b)
    {
        // Trimming both sides gives exactly one slash: "UI/" and "/Panels" become "UI/Panels".
        return a.TrimEnd('/') + "/" + b.TrimStart('/');
    }

    //去掉最后一段的扩展名, UI/Panels/PlayPanel.prefab 变为 UI/Panels/PlayPanel
    public static string StripExt(string path)
    {
        int dot = path.LastIndexOf('.');
        // A dot at or before the last slash, or no dot at all (-1), is not an extension: "a.b/c"
        // stays whole.
        if (dot <= path.LastIndexOf('/'))
        {
            return path;
        }
        return path.Substring(0, dot);
    }
}
