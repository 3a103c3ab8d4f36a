/*
 * Hides the scene object named Canvas when GoToInitScene is called; it throws if no active object
 * has that name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;




public class GotoInitScene : MonoBehaviour
{
    
    public GameObject obj;
    public void GoToInitScene(string sceneName)
    {
        GameObject.Find("Canvas").gameObject.SetActive(false);
    }
}
