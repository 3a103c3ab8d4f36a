/*
 * Extension methods that turn the loosely typed dictionaries and lists of a parsed JSON tree into
 * string-typed collections. Each value is converted with ToString and nulls stay null. The input
 * must already be the expected collection type, or the cast fails.
 */
using UnityEngine;
using System.Collections.Generic;

public static class YJMiniJsonHelper
{
    //字符串
    public static Dictionary<string, string> ToDict_Str_Str(this System.Object obj)
    {
        Dictionary<string, object> tmpDict = (Dictionary<string, object>)obj;
        Dictionary<string,string> ret = new Dictionary<string, string>();
        foreach(KeyValuePair<string,object> kvp in tmpDict){
            ret.Add(kvp.Key,kvp.Value == null ? null : kvp.Value.ToString());
        }
        return ret;
    }
    //索引为字符串，值为字符串列表的
    public static Dictionary<string, List<string>> ToDict_Str_List_Str(this System.Object obj)
    {
        Dictionary<string, object> tmpDict = (Dictionary<string, object>)obj;
        Dictionary<string, List<string>> ret = new Dictionary<string, List<string>>();
        foreach (KeyValuePair<string,object> kvp in tmpDict)
        {
            // Each value must itself be a List<object>. Its elements are converted one by one, so
            // a nested dictionary or list becomes just its ToString text.
            List<object> tmp = (List<object>)kvp.Value;
            List<string> _ret = new List<string>();
            foreach (object o in tmp)
            {
                _ret.Add(o == null ? null : o.ToString());
            }
            ret.Add(kvp.Key, _ret);
        }
        return ret;
    }
    //值全为字符串的列表
    public static List<string> ToDict_List_Str(this System.Object obj)
    {
        List<object> tmp = (List<object>)obj;
        List<string> ret = new List<string>();
        foreach (object o in tmp)
        {
            ret.Add(o == null ? null : o.ToString());
        }
        return ret;
    }
}
