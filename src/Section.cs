/*
 * Numbers its buttons in sequence: section 1 with 10 buttons passes 11 to 20 to Init.
 */
using UnityEngine;

public class Section : MonoBehaviour 
{

	public LevelButton[] Levels;

    public void Init(int index, LevelGenration genration)
    {
        for(int i = 0; i < Levels.Length; i++)
        {
            Levels[i].Init(index * Levels.Length + i + 1, genration);
        }
    }
}
