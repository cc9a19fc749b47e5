/*
 * Sets the current level from a name such as "Level (3)", taking the number between the brackets
 * minus one, so 3 gives cLevel 2.
 */
using UnityEngine;

public class LevelGame: MonoBehaviour
{
    public GameObject madLevelRoot;
    public string cLvName=string.Empty;
    void Start () 
    {
	
	}

    public void fadeOver()
    {
        GameData.getInstance().cLevel = int.Parse(cLvName.Split('(')[1].Split(')')[0])-1;

    }


}
