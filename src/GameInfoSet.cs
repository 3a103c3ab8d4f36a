/*
 * Static game-time values that any script can read or change without an instance.
 */
using UnityEngine;

public class GameInfoSet : MonoBehaviour {

    public static float gameTimer;

    public static float gameTimeSheDing = 1800f;

}
