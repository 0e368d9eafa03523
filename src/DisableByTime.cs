/*
 * Each time the object is enabled, it starts a timer that deactivates it again after disabledTime
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableByTime : MonoBehaviour
{
    public float disabledTime;

	void Update () {
		
	}

    void OnEnable()
    {
        StartCoroutine(WaitForDisable());
    }

    IEnumerator WaitForDisable()
    {
        yield return new WaitForSeconds(disabledTime);
        this.gameObject.SetActive(false);
    }
}
