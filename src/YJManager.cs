/*
 * Abstract base for manager behaviours that adds an overridable OnDestroy hook and passes Awake
 * and Clear on to YJBehaviour.
 */
using UnityEngine;

public abstract class YJManager : YJBehaviour
{
    protected YJManager() { }
    protected override void Awake()
    {
        base.Awake();
    }
    protected virtual void OnDestroy() { }
    public override void Clear()
    {
        base.Clear();
    }
}
