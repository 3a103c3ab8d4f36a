/*
 * Plays audio clips by loading them through YJAssetManager and adding a new AudioSource for each
 * play, either to this object or to a given parent. Each source is removed later through
 * YJScheduleManager. PlayOnce, PlayLoop and PlayDuration all go through Play, which picks the
 * cleanup delay from the time argument. PlayOnce also counts plays per path in limitTable to cap
 * how many overlap. PlayLettersAndWord loads a list of clips and schedules them one after another,
 * and Clear destroys the sources on this object and resets the counts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音效播放器
/// </summary>
public class YJAudioManager : YJManager
{
    public const float FOREVER_TIME = -1f;//一直播放 禁止播放时间控制
    public const float ONE_SHOT_TIME = 0f;//以片段长度播放

    /// <summary>
    /// Holds the number of PlayOnce plays per path that have started and not yet finished; an entry
    /// exists only while its count is above zero.
    /// </summary>
    readonly Dictionary<string, int> limitTable = new Dictionary<string, int>();

    public static YJAudioManager Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void Clear()
    {
        // Only sources on this object are found, so sources added to a parent transform are not
        // removed here. Scheduled cleanups that are still pending find their source destroyed and
        // skip it.
        var list = gameObject.GetComponents<AudioSource>();
        for (var i = list.Length - 1; i >= 0; i--)
        {
            var source = list[i];
            GameObject.Destroy(source);
        }
        limitTable.Clear();
        base.Clear();
    }

    void Play(string path, bool loop, float time, Transform parent = null, System.Action<AudioSource> callback = null, bool reserved = false)
    {
        YJAssetManager.Instance.LoadAsync(path, (asset, args) =>
        {
            if (asset == null)
            {
                Debug.LogError("bad audio:" + path);
                return;
            }
            var clip = (AudioClip)asset;
            AudioSource source = null;
            if (parent == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            else
            {
                source = parent.gameObject.AddComponent<AudioSource>();
            }
            source.clip = clip;
            source.loop = loop;
            source.Play();
            if (callback != null)
            {
                callback(source);
            }

            // FOREVER_TIME and anything below it leave the source playing with no cleanup;
            // only Clear removes it.
            if (time <= FOREVER_TIME)
            {
                return;
            }

            // A positive time is used as the cleanup delay; ONE_SHOT_TIME and values between
            // FOREVER_TIME and 0 fall back to the clip length. For example, time 0 with a 1.5 s
            // clip destroys the source after 1.5 s.
            var delay = time > 0 ? time : clip.length;

            YJScheduleManager.Instance.RunAfterTime(delay, (dummy) =>
            {
                // Each finished PlayOnce play releases the slot it reserved for this path. The
                // entry is removed at zero so the table does not keep stale paths.
                var c = 0;
                if (reserved && limitTable.TryGetValue(path, out c))
                {
                    c--;
                    if (c <= 0)
                    {
                        limitTable.Remove(path);
                    }
                    else
                    {
                        limitTable[path] = c;
                    }
                }

                // Unity's overloaded null check is true once the source has been destroyed, for
                // instance by Clear or by destroying the parent, so the scheduled destroy is
                // skipped.
                if (source == null)
                {
                    return;
                }
                GameObject.Destroy(source);
            });

        }, null);
    }

    public void PlayOnce(string path, int maxCount = 3, Transform parent = null, System.Action<AudioSource> callback = null)
    {
        var count = 0;
        limitTable.TryGetValue(path, out count);
        // With the default maxCount of 3, a fourth call for the same path while three plays are
        // still counted returns without playing. The slot is taken before the asynchronous load
        // starts.
        if (count >= maxCount)
        {
            return;
        }
        count++;
        limitTable[path] = count;
        Play(path, false, YJAudioManager.ONE_SHOT_TIME, parent, callback, true);
    }

    public void PlayLoop(string path, Transform parent = null)
    {
        Play(path, true, FOREVER_TIME, parent);
    }

    public void PlayDuration(string path, float time, bool loop = true, Transform parent = null)
    {
        Play(path, loop, time, parent);
    }

    /// <summary>
    /// 播放单词组成
    /// 一个句子中可以有中文 英文短语 英文单词 等一一播放
    /// 自己控制顺序 路径全部放在list中
    /// </summary>
    public void PlayLettersAndWord(List<string> letterAndwordPaths, Transform parent = null, System.Action callback = null)
    {
        var playTime = 0f; //记录每个单词  中文等开始播放的时间点

        int sourceIndex = 0;
        for (int i = 0; i < letterAndwordPaths.Count; i++)
        {
            var path = letterAndwordPaths[i];
            YJAssetManager.Instance.LoadAsync(path, (asset, args) =>
            {
                if (asset == null)
                {
                    Debug.LogError("bad audio:" + path);
                    return;
                }
                var ac = (AudioClip)asset;
                AudioSource source = null;
                if (parent == null)
                {
                    source = gameObject.AddComponent<AudioSource>();
                }
                else
                {
                    source = parent.gameObject.AddComponent<AudioSource>();
                }
                source.clip = ac;
                source.loop = false;

                // playTime holds the total length of the clips whose loads completed before this
                // one, so each clip starts once those clips have ended, in load-completion order.
                // For example, clips of 0.8 s and 1.2 s start at 0 and at 0.8 s.
                YJScheduleManager.Instance.RunAfterTime(playTime, (dummy) =>
                {
                    source.Play();
                    YJScheduleManager.Instance.RunAfterTime(ac.length, (dummy2) =>
                      {
                          if(source == null)
                          {
                              return;
                          }
                          GameObject.Destroy(source);
                          // sourceIndex counts finished clips across all the callbacks, and the
                          // callback fires when that count equals the number of paths, for example
                          // after the third clip of a three-item list ends.
                          sourceIndex++;
                          if(sourceIndex == letterAndwordPaths.Count)
                          {
                              if(callback != null)
                              {
                                  callback();
                              }
                          }
                      });
                });
                
                playTime = playTime + ac.length;

            }, null);
        }
    }

}
