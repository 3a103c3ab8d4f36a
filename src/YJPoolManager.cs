/*
 * Keeps inactive instances of prefabs in per-path queues so they can be reused instead of
 * reloaded. Put parks an object under this manager and schedules one removal from that queue after
 * lifeTime. Get reuses the oldest live entry or instantiates a new copy through YJAssetManager.
 * Clear destroys everything still queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 缓存池管理器
/// </summary>
public class YJPoolManager : YJManager
{
    Dictionary<string, Queue<Transform>> pool = new Dictionary<string, Queue<Transform>>();
    public static YJPoolManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void Clear()
    {
        foreach (var value in pool.Values)
        {
            foreach (var t in value)
            {
                if (t == null)
                {
                    continue;
                }

                Destroy(t.gameObject);
            }
        }

        pool.Clear();

        base.Clear();
    }
    void KillOne(string path)
    {
        Queue<Transform> cache = null;
        if (!this.pool.TryGetValue(path, out cache))
        {
            return;
        }

        if (cache.Count <= 0)
        {
            return;
        }

        // Removes the oldest queued entry, which need not be the object whose Put scheduled this
        // call.
        var tr = cache.Dequeue();
        if (tr != null)
        {
            Destroy(tr.gameObject);
        }
    }

    /// <summary>
    /// 将物体t降低活性后放入path池
    /// </summary>
    public void Put(string path, Transform tr, float lifeTime = 10f, int maxCount = 5)
    {
        if (tr == null)
        {
            return;
        }

        Queue<Transform> cache = null;
        if (!this.pool.TryGetValue(path, out cache))
        {
            cache = new Queue<Transform>();
            this.pool[path] = cache;
        }

        // With the default maxCount of 5, a sixth object put while five are queued is destroyed
        // instead.
        if (cache.Count >= maxCount)
        {
            Destroy(tr.gameObject);
            return;
        }

        cache.Enqueue(tr);

        tr.parent = this.transform;

        tr.gameObject.SetActive(false);

        YJScheduleManager.Instance.RunAfterTime(lifeTime, (o) =>
        {
            Instance.KillOne(path);
        }, null);
    }

    /// <summary>
    /// 取出path池中的物体
    /// 若无，则克隆物体后初始化返回
    /// </summary>
    public Transform Get(string path)
    {
        Queue<Transform> cache = null;
        if (!this.pool.TryGetValue(path, out cache))
        {
            // An unknown path gets an empty throwaway queue that is not stored in pool, so the
            // loop is skipped and a new instance is made.
            cache = new Queue<Transform>();
        }

        while (cache.Count > 0)
        {
            var tr = cache.Dequeue();
            // Entries destroyed while queued compare equal to null and are dropped.
            if (tr == null)
            {
                continue;
            }

            tr.gameObject.SetActive(true);
            return tr;
        }

        var asset = YJAssetManager.Instance.Load(path);
        if (asset == null)
        {
            Debug.LogError("bad asset _path:" + path);
            return null;
        }

        var go = (Instantiate(asset)) as GameObject;
        // A new instance is neither parented nor recorded; it joins the pool only once it is
        // passed to Put.
        return go.transform;
    }

}
