/*
 * Copies targetObj's world position onto this object every frame while a target is assigned.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
	public GameObject targetObj;

	void Start () {
		
	}

    void Update()
    {
        if (targetObj != null)
        {
            this.transform.position = targetObj.transform.position;
        }
    }
}
