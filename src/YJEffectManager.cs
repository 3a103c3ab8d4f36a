/*
 * Creates effect objects from prefab paths, either as fresh instances placed at a transform or
 * under a parent, or as pooled instances from YJPoolManager. Pooled instances go back to the pool
 * after a delay. Both timed removal and the return to the pool run through
 * YJScheduleManager.RunAfterTime.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 特效播放器
/// </summary>
public class YJEffectManager : YJManager
{
    public static YJEffectManager Instance { get; private set; }
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public GameObject CreateToLocation(Transform location, string path, float duration = -1f)
    {
        var asset = YJAssetManager.Instance.Load(path);
        if (asset == null)
        {
            Debug.LogError("bad effect _path when create to location:" + path);
            return null;
        }
        var effect = Instantiate(asset) as GameObject;
        // Only world position and rotation are copied from location; the scale stays as it is in
        // the prefab.
        effect.transform.position = location.position;
        effect.transform.eulerAngles = location.eulerAngles;

        // The default of -1, or any value up to 0, leaves the effect alive until something else
        // destroys it.
        if (duration > 0)
        {
            YJScheduleManager.Instance.RunAfterTime(duration, (obj) =>
            {
                Destroy((GameObject)obj);
            }, effect);
        }

        return effect;
    }

    public GameObject CreateToParent(Transform parent, string path, float duration = -1f)
    {
        var asset = YJAssetManager.Instance.Load(path);
        if (asset == null)
        {
            Debug.LogError("bad effect _path when create to parent:" + path);
            return null;
        }
        var effect = Instantiate(asset) as GameObject;
        // SetParent keeps the world transform, so local position and scale are reset afterwards.
        // The rotation set here is the world one, so the effect ends up unrotated in world space
        // whatever the parent's rotation is.
        effect.transform.SetParent(parent);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.eulerAngles = Vector3.zero;
        effect.transform.localScale = Vector3.one;

        if (duration > 0)
        {
            YJScheduleManager.Instance.RunAfterTime(duration, (obj) =>
            {
                Destroy((GameObject)obj);
            }, effect);
        }

        return effect;
    }

   
    /// <summary>
    /// 从特效池中拿一个特效
    /// pos为世界坐标
    /// localQuaternion为局部角度
    /// </summary>
    public GameObject PlayEffectFromPool(string prefab, Transform parent, Vector3 pos, Quaternion localQuaternion, float recycleTime = 0.5f, bool isLocal = false)
    {
        var effect = YJPoolManager.Instance.Get(prefab);
        if (effect == null)
        {
            return null;
        }

        if (isLocal)
        {
            // With isLocal, pos is taken in the parent's local space and turned into world space
            // before it is applied.
            pos = parent.TransformPoint(pos);
        }

        effect.SetParent(parent, false);
        effect.localScale = Vector3.one;
        effect.position = pos;
        effect.localRotation = localQuaternion;
		effect.gameObject.SetActive(true);

        var ps = effect.GetComponent<ParticleSystem>();
        // Systems with playOnAwake start on their own when activated, so only the others are
        // started here.
        if (ps != null && !ps.playOnAwake)
        {
            ps.Play();
        }

        if (recycleTime <= 0)
        {
            Debug.LogError("effect pool recycle time < 0" + prefab);
            recycleTime = 0.5f;
        }
        // The object is handed back to the pool after recycleTime even if the caller still holds
        // the returned reference.
        YJScheduleManager.Instance.RunAfterTime(recycleTime, (o) =>
        {
            YJPoolManager.Instance.Put(prefab, effect);
        }, null);

        return effect.gameObject;
    }

}
