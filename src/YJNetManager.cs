using UnityEngine;

/// <summary>
/// 网络管理器: created by YJEngine with the other managers; nothing calls it yet.
/// </summary>
public class YJNetManager : YJManager
{
    public static YJNetManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
