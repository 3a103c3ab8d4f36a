/*
 * Stores int, float and string values in Unity PlayerPrefs under string keys, and persists every
 * change at once through PlayerPrefs.Save. Get and Set choose the PlayerPrefs call from the type
 * argument T, and other types are logged and ignored.
 */
using UnityEngine;
using System;

/// <summary>
/// 本地存储器
/// </summary>
public class YJSaveManager : YJManager
{
    public static YJSaveManager Instance { get; private set; }
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// 清空全部
    /// </summary>
    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 删除一个
    /// </summary>
    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 读取
    /// </summary>
    public T Get<T>(string key)
    {
        // A missing key returns default(T), which is 0 for int and float and null for string.
        if (!HasKey(key))
        {
            return default(T);
        }

        if (typeof(T) == typeof(int))
        {
            // Convert.ChangeType only boxes the already matching value so that it can be cast to
            // T.
            return (T)Convert.ChangeType(PlayerPrefs.GetInt(key), typeof(int));

        }
        else if (typeof(T) == typeof(float))
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetFloat(key), typeof(float));

        }
        else if (typeof(T) == typeof(string))
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(string));
        }
        else
        {
            Debug.LogError("unsupport save type when get:" + typeof(T));
            return default(T);
        }
    }

    /// <summary>
    /// 设置
    /// </summary>
    public void Set<T>(string key, T val)
    {
        if (typeof(T) == typeof(int))
        {
            // Convert.ToInt32 on a value already known to be an int just unboxes it, so no
            // rounding or parsing happens.
            PlayerPrefs.SetInt(key, Convert.ToInt32(val));

        }
        else if (typeof(T) == typeof(float))
        {
            PlayerPrefs.SetFloat(key, Convert.ToSingle(val));
        }
        else if (typeof(T) == typeof(string))
        {
            PlayerPrefs.SetString(key, Convert.ToString(val));
        }
        else
        {
            // An unsupported type writes nothing, but the Save below still runs.
            Debug.LogError("unsupport save type when set:" + typeof(T));
        }

        PlayerPrefs.Save();
    }

}
