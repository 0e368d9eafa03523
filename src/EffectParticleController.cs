/*
 * Passes pointer input that lands on a smoke, trail or fly effect through to the MeatController on
 * meatTargetObj or, for drops, the PotController on potTargetObj, so the effect drawn over the
 * food does not swallow it. Each handler switches on selectedEffect. Smoke and trail forward
 * whenever a target is set, while fly forwards only once Start has taken the shared fly from
 * GameController. Starting a drag on a fly effect also makes that fly choose a new target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Chooses which branch every pointer handler takes; Smoke and Trail behave the same way.
/// </summary>
public enum SelectedEffect
{
    Smoke,
    Trail,
    Fly
}

public class EffectParticleController : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
    public SelectedEffect selectedEffect;

    public GameObject meatTargetObj;
    public GameObject potTargetObj;
    public GameObject targetObjMeatController;
    public FlyController flyObj;


    void Start()
    {
        if(selectedEffect == SelectedEffect.Fly)
        {
            // Only fly effects fetch the shared fly; for the other effects the field is left as
            // set in the Inspector and is not read by the handlers.
            flyObj = GameController.Instance.flyObj;
        }
        
    }

    public void OnPointerClick(PointerEventData eventData) {
        switch (selectedEffect)
        {
            case SelectedEffect.Smoke:
            case SelectedEffect.Trail:
                if (meatTargetObj != null)
                {
                    meatTargetObj.GetComponent<MeatController>().OnPointerClick(eventData);
                }
                break;
            case SelectedEffect.Fly:
                // Unity's object truth test treats a destroyed fly the same as a null one, so
                // input is dropped in both cases.
                if (flyObj)
                {
                    if (meatTargetObj != null)
                    {
                        meatTargetObj.GetComponent<MeatController>().OnPointerClick(eventData);
                    }
                }
                break;
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        switch (selectedEffect)
        {
            case SelectedEffect.Smoke:
            case SelectedEffect.Trail:
                if (meatTargetObj != null)
                {
                    meatTargetObj.GetComponent<MeatController>().OnBeginDrag(eventData);
                }
                break;
            case SelectedEffect.Fly:
                if (flyObj)
                {
                    if (meatTargetObj != null)
                    {
                        meatTargetObj.GetComponent<MeatController>().OnBeginDrag(eventData);
                    }
                    // After the drag start is forwarded, the fly redraws its current target from
                    // its list; this runs even when meatTargetObj is null.
                    flyObj.FindTarget();
                }
                break;
        }
    }

    public void OnDrag(PointerEventData eventData) {

        switch (selectedEffect)
        {
            case SelectedEffect.Smoke:
            case SelectedEffect.Trail:
                if (meatTargetObj != null)
                {
                    meatTargetObj.GetComponent<MeatController>().OnDrag(eventData);
                }
                break;
            case SelectedEffect.Fly:
                if (flyObj)
                {
                    if (meatTargetObj != null)
                    {
                        meatTargetObj.GetComponent<MeatController>().OnDrag(eventData);
                    }
                }
                break;
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        switch (selectedEffect)
        {
            case SelectedEffect.Smoke:
            case SelectedEffect.Trail:
                if (meatTargetObj != null)
                {
                    meatTargetObj.GetComponent<MeatController>().OnEndDrag(eventData);
                }
                break;
            case SelectedEffect.Fly:
                if (flyObj)
                {
                    if (meatTargetObj != null)
                    {
                        meatTargetObj.GetComponent<MeatController>().OnEndDrag(eventData);
                    }
                }
                break;
        }
    }
    public void OnDrop(PointerEventData eventData) {
        switch (selectedEffect)
        {
            case SelectedEffect.Smoke:
            case SelectedEffect.Trail:
                // Drops are routed to the pot target, not to the meat, unlike the other four
                // handlers.
                if (potTargetObj != null)
                {
                    potTargetObj.GetComponent<PotController>().OnDrop(eventData);
                }
                break;
            case SelectedEffect.Fly:
                if (flyObj)
                {
                    if (potTargetObj != null)
                    {
                        potTargetObj.GetComponent<PotController>().OnDrop(eventData);
                    }
                }
                break;
        }
    }

    void Update()
    {
        
    }
}
