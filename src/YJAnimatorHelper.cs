/*
 * Reports whether an Animator state matches any name in a list, testing each entry with
 * AnimatorStateInfo.IsName and stopping at the first hit; an empty list gives false.
 */
using UnityEngine;
using System.Collections.Generic;

public static class YJAnimatorHelper
{
    /// <summary>
    /// 当前是否动画状态
    /// </summary>
    /// <param name="states"></param>
    /// <param name="currentState"></param>
    /// <returns></returns>
    public static bool ContainCurrentState(List<string> states, AnimatorStateInfo currentState)
    {
        int count = states.Count;
        for (int i = 0; i < count; ++i)
        {
            if (currentState.IsName(states[i]))
                return true;
        }
        return false;
    }
}
