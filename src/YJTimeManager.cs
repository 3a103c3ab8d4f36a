using UnityEngine;

/// <summary>
/// 时间管理器: created by YJEngine with the other managers; nothing calls it yet.
/// </summary>
public class YJTimeManager : YJManager
{
    public static YJTimeManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
