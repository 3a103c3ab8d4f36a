/*
 * Base MonoBehaviour with overridable Awake, OnHotFix and Clear hooks; KillGameObject destroys the
 * owning GameObject.
 */
using UnityEngine;

public abstract class YJBehaviour : MonoBehaviour
{
    protected YJBehaviour() { }
    protected virtual void Awake() { }
    protected virtual void OnHotFix() { }
    public virtual void Clear() { }
    public virtual void KillGameObject()
    {
        Destroy(gameObject);
    }
}
