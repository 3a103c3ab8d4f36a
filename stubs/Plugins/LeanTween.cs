// Stand-in for the LeanTween plug-in: only the moves that LevelGenration makes. Tweens advance with the frames:
// easeOutQuad eases, anything else is linear.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three ease types exist here, while the plug-in's enum has many more (easeInQuad,
/// easeOutBack and others), so code naming any other type will not compile against this stub.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeOutQuad }

public class LTDescr
{
    internal Func<bool> alive;
    internal Action<float> apply;
    internal float time;
    internal float elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;

    public Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    /// <summary>True when the tween has ended.</summary>
    internal bool Advance(float delta)
    {
        if (!alive()) return true;
        elapsed += delta;
        float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        apply(ease == LeanTweenType.easeOutQuad ? 1 - (1 - t) * (1 - t) : t);
        if (t < 1) return false;
        if (onComplete != null) onComplete();
        return true;
    }
}

public static class LeanTween
{
    class Runner : MonoBehaviour
    {
        internal readonly List<LTDescr> tweens = new List<LTDescr>();

        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.Advance(Time.deltaTime)) tweens.Remove(tween);
            }
        }
    }

    static Runner runner;

    static LTDescr Add(Func<bool> alive, Action<float> apply, float time)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        var tween = new LTDescr { alive = alive, apply = apply, time = time };
        runner.tweens.Add(tween);
        return tween;
    }

    public static LTDescr move(RectTransform rectTransform, Vector2 to, float time)
    {
        Vector2 from = rectTransform.anchoredPosition;
        return Add(() => rectTransform != null, t => rectTransform.anchoredPosition = Vector2.Lerp(from, to, t), time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(() => gameObject != null, t => gameObject.transform.position = Vector3.Lerp(from, to, t), time);
    }
}
