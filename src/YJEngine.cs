/*
 * Root component that keeps the screen from sleeping and creates each manager as a child object
 * named after its type.
 */
using UnityEngine;

public class YJEngine : MonoBehaviour
{
    public static YJEngine Instance { get; private set; }

	//以后单例组件都需要加到这
	private T AddManager<T>() where T:YJManager{
		// AddComponent runs the new manager's Awake at once on an active object, so the order
		// below is the order in which the managers wake.
		return new GameObject(typeof(T).Name){ transform = { parent = transform} }.AddComponent<T>();
	}

	private void InitManagers()
	{
		AddManager<YJLogManager>();
		AddManager<YJSaveManager>();
		AddManager<YJAssetManager> ();
		AddManager<YJAudioManager> ();
		AddManager<YJEffectManager> ();
		AddManager<YJPoolManager> ();
		AddManager<YJScheduleManager> ();
		AddManager<YJTimeManager> ();
		AddManager<YJTopicManager> ();
		AddManager<YJUIManager> ();
		AddManager<YJUIEventManager> ();
		AddManager<YJNetManager> ();
        AddManager<YJDataManager>();
	}

	private void Awake()
	{
		Instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitManagers();
	}
}
