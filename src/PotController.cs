using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drop target for one grill slot. It holds at most one food item, read from its first child.
/// </summary>
public class PotController : MonoBehaviour, IDropHandler
{
    //add item only when there is no child in that station
    public GameObject objItem
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }
    public bool haveMeat;
    public MeatController meatController;
    public GameObject stationObj;
    public void OnDrop(PointerEventData eventData)
    {
        // Accepts the drop only when the slot is empty and tagged "Pot". The smoke and sound run
        // before the null check, so they also play when nothing is being dragged.
        if (!objItem && this.gameObject.tag == "Pot")
        {
            GameController.Instance.PlaySmokeParticle(transform, MeatController.itemBeingDragged, this.gameObject);
            //play grill sound effect
            GameController.Instance.grillSoundEffect.Play();
            // check if a meat is being dragged
            if (MeatController.itemBeingDragged != null)
            {
                if (transform != null)
                {
                    // Reparenting here means OnEndDrag sees a new parent and leaves the item where
                    // it is.
                    MeatController.itemBeingDragged.transform.SetParent(transform.transform);

                    GameController.Instance.CheckNewMeatSlot();

                    meatController = MeatController.itemBeingDragged.GetComponent<MeatController>();
                    meatController.IsOnPot();
                    if (GameController.Instance.isDev)
                    {
                        meatController.isDev = true;
                    }
                }

            }
        }

    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the item to the pool by reparenting it to the pooler and deactivating it;
    /// GetPooledObject treats inactive objects as free.
    /// </summary>
    public void ClearMeatOnPot()
    {
        if (objItem)
        {
            stationObj = objItem;

            stationObj.transform.SetParent(ObjectPooler.Instance.transform);
            stationObj.SetActive(false);
            stationObj = null;
        }
    }

}
