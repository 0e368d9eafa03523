/*
 * Removes food dropped onto the bin: flies leave, the trail resets, and the item goes back to
 * ObjectPooler inactive. The score drops by 2500, and a quarter second later GameController checks
 * for a new meat slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecycleBinController : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D coll)
    {
        if ((coll != null) && (coll.tag == "Food"))
        {
            coll.GetComponent<MeatController>().FlyGoOut();
            GameController.Instance.ResetTrailEffect();
            coll.transform.SetParent(ObjectPooler.Instance.transform);
            coll.gameObject.SetActive(false);
            // Started on the bin, since the food object has just been deactivated.
            StartCoroutine(CheckNewMeatSlot());
            UIManager.Instance.UpdateScore(-2500);

        }
    }

    IEnumerator CheckNewMeatSlot()
    {
        yield return new WaitForSeconds(0.25f);
        GameController.Instance.CheckNewMeatSlot();
    }
}
