/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class GameTip : MonoBehaviour {


    void Start () 
    {
	
	}

	void Update () 
    {
        
    }
}
