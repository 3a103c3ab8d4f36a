/*
 * Reads JSON tables from Resources/Database and serves their cells by table name, row id and
 * column key. The first lookup of a table loads and parses it through EnsureTable and
 * HandleSingleTable, then caches the result in database; later lookups read the cache. The private
 * getTable, getRow and getData chain returns null at the first missing level. The public getters
 * log that case and convert the cell to the requested type, returning a fallback value when the
 * conversion throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

/// <summary>
///数据存储管理器
/// </summary>
public class YJDataManager : YJManager
{
    public static YJDataManager Instance { get; private set; }
    /// <summary>
    /// This nested cache maps table name to row id to column name to the cell value as produced by
    /// MiniJSON.
    /// </summary>
    Dictionary<string, Dictionary<string, Dictionary<string, object>>> database =
        new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }


    //分离处理单个表的数据
    Dictionary<string, Dictionary<string, object>> HandleSingleTable(string text)
    {
        var retValue = new Dictionary<string, Dictionary<string, object>>();
        // The text must be a JSON array of arrays; the first inner array holds the column headers
        // and each later one is a row.
        var data = (List<object>)MiniJSON.Json.Deserialize(text);
        var pkgs = new List<List<object>>();
        for (var i = 0; i < data.Count; i++)
        {
            pkgs.Add((List<object>)data[i]);
        }
        if (pkgs.Count == 0)
        {
            return retValue;
        }
        var keyList = new List<string>();
        for (var i = 0; i < pkgs[0].Count; i++)
        {
            // A header such as "hp(int)" becomes the key "hp", and a header without a parenthesis
            // is kept whole.
            var full = pkgs[0][i].ToString();
            var index = full.IndexOf("(");
            keyList.Add(index == -1 ? full : full.Substring(0, index));
        }
        for (var i = 1; i < pkgs.Count; i++)
        {
            var row = new Dictionary<string, object>();
            for (var j = 0; j < keyList.Count; j++)
            {
                //多余列舍掉..缺少的列添null
                object obj = (j > pkgs[i].Count - 1) ? null : pkgs[i][j];
                row.Add(keyList[j], obj);
            }
            // The first cell is the row id, so a repeated id makes Dictionary.Add throw, and a row
            // with no cells throws on the index.
            retValue.Add(pkgs[i][0].ToString(), row);
        }
        return retValue;
    }

    void EnsureTable(string table)
    {
        if (database.ContainsKey(table))
        {
            return;
        }
        string path = YJPathHelper.JoinPath("Database", table) + ".json";
        Object asset = YJAssetManager.Instance.Load(path);
        // A missing table is not cached, so each later lookup tries to load it again.
        if (asset == null)
        {
            return;
        }
        var str = ((TextAsset)asset).bytes;
        string data = YJStringHelper.BytesToString(str, 0, str.Length);
        database.Add(table, HandleSingleTable(data));
    }

    void LogTableError(string msg, string table, string id, string key)
    {
        Debug.LogError(string.Format("{0},{1},{2},{3}", msg, table, id, key));
    }

    Dictionary<string, Dictionary<string, object>> getTable(string table)
    {
        EnsureTable(table);
        Dictionary<string, Dictionary<string, object>> retVal = null;
        database.TryGetValue(table, out retVal);
        return retVal;
    }

    Dictionary<string, object> getRow(string table, string id)
    {
        Dictionary<string, Dictionary<string, object>> tableData = getTable(table);
        if (tableData == null)
        {
            return null;
        }
        Dictionary<string, object> retVal = null;
        tableData.TryGetValue(id, out retVal);
        return retVal;
    }

    object getData(string table, string id, string key)
    {
        Dictionary<string, object> rowData = getRow(table, id);
        if (rowData == null)
        {
            return null;
        }
        object retVal = null;
        rowData.TryGetValue(key, out retVal);
        return retVal;
    }

    /// <summary>
    /// 获取整个table
    /// 返回获取到的table，id到row的字典
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> GetWholeTable(string table)
    {
        Dictionary<string, Dictionary<string, object>> tableData = getTable(table);
        if (tableData == null)
        {
            Debug.LogError("table error when GetWholeTable" + table);
        }
        return tableData;
    }

    /// <summary>
    /// 获取一行
    /// id到value的字典
    /// </summary>
    public Dictionary<string, object> GetRow(string table, string id)
    {
        Dictionary<string, object> rowData = getRow(table, id);
        if (rowData == null)
        {
            Debug.LogError("table error when GetRow" + table + "," + id);
        }
        return rowData;
    }

    public int GetInt(string table, string id, string key)
    {
        object val = getData(table, id, key);
        try
        {
            // Convert.ToInt32 returns 0 for a missing cell (null) and throws for text such as
            // "abc", which yields int.MinValue. A double cell such as 2.5 is rounded to even,
            // giving 2.
            return Convert.ToInt32(val);
        }
        catch
        {
            LogTableError("table error when GetInt", table, id, key);
            return int.MinValue;
        }
    }

    /// <summary>
    /// 获取浮点数
    /// </summary>
    public float GetFloat(string table, string id, string key)
    {
        object val = getData(table, id, key);
        try
        {
            // A missing cell converts to 0; only values that Convert cannot turn into a float
            // reach the float.MinValue fallback.
            return Convert.ToSingle(val);
        }
        catch
        {
            LogTableError("table error when GetFloat", table, id, key);
            return float.MinValue;
        }
    }

    public string GetString(string table, string id, string key)
    {
        object val = getData(table, id, key);
        try
        {
            // A missing cell is null here, so ToString throws and the method logs the error and
            // returns an empty string.
            return val.ToString();
        }
        catch
        {
            LogTableError("table error when GetString", table, id, key);
            return string.Empty;
        }
    }

    public List<object> GetList(string table, string id, string key)
    {
        object val = getData(table, id, key);
        try
        {
            // Casting null gives null without an exception; only a cell of another type, such as a
            // number, reaches the catch.
            return (List<object>)val;
        }
        catch
        {
            LogTableError("table error when GetList", table, id, key);
            return null;
        }
    }

    public Dictionary<string, object> GetDict(string table, string id, string key)
    {
        object val = getData(table, id, key);
        try
        {
            // As with GetList, a missing cell returns null silently, and only a non-dictionary
            // cell is logged.
            return (Dictionary<string, object>)val;
        }
        catch
        {
            LogTableError("table error when GetDict", table, id, key);
            return null;
        }
    }

}
