using System.Collections;
using UnityEngine;

public class GotoScene: MonoBehaviour {
    /// <summary>
    /// Scene must be listed in the build settings.
    /// </summary>
    public string sceneName;

    /// <summary>
    /// Unity runs this Start as a coroutine.
    /// </summary>
    IEnumerator Start()
    {
        // Start loading the map
        AsyncOperation aop = Application.LoadLevelAsync(this.sceneName);

        // Wait for the file to load
        yield return aop;
    }
}
