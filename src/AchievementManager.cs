/*
 * Declares an empty class with no fields or methods, so nothing runs.
 */
using UnityEngine;
using LitJson;

public class AchievementManager
{

}
