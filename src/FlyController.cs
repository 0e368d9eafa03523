/*
 * Moves one fly through a life cycle each frame. It flies in from an edge point to a random spot,
 * wanders and decides what to do while flyLifeTime counts down, sometimes flies onto an unspoiled
 * food in GameController's pot slots, then flies out to an edge point and deactivates. Update
 * reads comeInGame and comeOutGame to pick the phase, FlyIdle chooses between idling and
 * targeting, and MoveAround runs one of two wander patterns. doOneTime makes the entry and exit
 * spots be chosen once per phase. On landing the fly adds itself to the food's flyObjList, and on
 * leaving it lowers GameController's flyInGameCount.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FlyController : MonoBehaviour
{
    public GameObject currentTargetObj;
    public Animator flyAnim;

    /// <summary>
    /// Seconds of life left. On expiry it is set to -99 so the expiry block runs once, and to -999
    /// after the fly has exited.
    /// </summary>
    public float flyLifeTime;
    public bool comeInGame;
    public bool comeOutGame;
    public bool isFly, isIdle, isWait, thinkNext, doOneTime;
    public bool thinkNextPattern, movePattern1, movePattern2, isTurnLeft;
    public float _speed;

    /// <summary>
    /// Each Vector2 holds a pair: x gives a minimum and maximum range, while for startrandomY the
    /// two values are the only possible heights.
    /// </summary>
    public Vector2 startrandomX;
    public Vector2 startrandomY;

    /// <summary>
    /// Range bounds for wander spots, used as min and max on each axis.
    /// </summary>
    public Vector2 randomX;
    public Vector2 randomY;
    private Vector3 randomspot;
    public float timer;

    public Vector2 Velocity = new Vector2(1, 0);
    [Range(0, 500)]
    public float RotateSpeed = 1;
    [Range(0, 500)]
    public float Radius = 1;
    private Vector2 _centre;
    private float _angle;
    public int moveCount;

    public List<GameObject> targetObjList = new List<GameObject>();

    //hold state idle time
    private float idleTime;

    private void Start()
    {
        // Entry point: x is random within its range, and y is one of the two startrandomY values
        // with even odds.
        transform.localPosition = new Vector2(Random.Range(startrandomX.x, startrandomX.y), Random.Range(0, 2) == 0 ? startrandomY.x : startrandomY.y);
        _centre = transform.position;
        comeInGame = false;
        doOneTime = true;
        comeOutGame = false;
    }

    private void Update()
    {
        // While alive, the fly either moves in or, once in, idles and then either scans for
        // targets or keeps flying to its target.
        if(flyLifeTime > 0)
        {
            flyLifeTime -= Time.deltaTime;

            if (!comeInGame)
            {
                MoveToStart();
            }
            else
            {
                if (!comeOutGame && comeInGame)
                {
                    FlyIdle();
                    if (!isFly)
                    {
                        GetTargetObj();
                    }
                    else
                    {
                        FlyToTarget();
                    }
                }
            }
        }
        // --- after few seconds fly comes out ---
        else if(flyLifeTime > -10 && flyLifeTime <= 0)
        {
            // -99 lies outside (-10, 0], so neither this block nor the alive branch runs again.
            flyLifeTime = -99;
            comeOutGame = true;
            doOneTime = true;
        }

        if (comeOutGame || !GameController.Instance.isGameStart)
        {
            // A round that stops sends the fly out as an ended life does: to an exit point picked once.
            if (!comeOutGame)
            {
                comeOutGame = true;
                doOneTime = true;
            }
            MoveToExit();
        }
    }

    public void RandomSpot()
    {
        // Picks a wander spot and triggers the left or right turn animation by comparing x with
        // the current local position.
        randomspot = new Vector2(Random.Range(randomX.x, randomX.y), Random.Range(randomY.x, randomY.y));
        
        if(randomspot.x < transform.localPosition.x)
        {
            isTurnLeft = true;
            flyAnim.SetTrigger("rotateLeft");
        }
        else
        {
            isTurnLeft = false;
            flyAnim.SetTrigger("rotateRight");
        }
    }

    public void TurnToward(Vector2 targetPos)
    {
        if (targetPos.x < transform.localPosition.x)
        {
            isTurnLeft = true;
            flyAnim.SetTrigger("rotateLeft");
        }
        else
        {
            isTurnLeft = false;
            flyAnim.SetTrigger("rotateRight");
        }
    }

    public void MoveTowardTarget(Vector2 targetPos, float moveSpeed)
    {
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, moveSpeed);
    }

    public void MoveToStart()
    {
        if (doOneTime)
        {
            RandomSpot();
            doOneTime = false;
        }

        var step = _speed * Time.deltaTime;
        MoveTowardTarget(randomspot, step);

        // The exact comparison works because MoveTowards returns the target itself once it is
        // within one step.
        if (transform.localPosition == randomspot)
        {
            comeInGame = true;

            isWait = true;
            isIdle = true;
            // idleTime 0 makes the first FlyIdle decide at once instead of waiting.
            idleTime = 0;
        }

    }

    public void MoveToExit()
    {
        // Every idle, wander and decision flag is cleared each frame, so no other movement runs
        // while the fly leaves.
        comeInGame = false;

        isWait = false;
        isIdle = false;

        thinkNextPattern = false;
        thinkNext = false;

        movePattern1 = false;
        movePattern2 = false;

        if (doOneTime)
        {
            randomspot = new Vector2(Random.Range(startrandomX.x, startrandomX.y), Random.Range(0, 2) == 0 ? startrandomY.x : startrandomY.y);
            TurnToward(randomspot);
            doOneTime = false;
        }
        var step = _speed * Time.deltaTime;
        MoveTowardTarget(randomspot, step);

        if (transform.localPosition == randomspot)
        {
            this.gameObject.SetActive(false);
            comeOutGame = false;
            // The exit point is reached: the fly is hidden, GameController's fly count drops, and
            // -999 keeps the expiry block from restarting.
            GameController.Instance.flyInGameCount--;
            flyLifeTime = -999;
        }
    }

    public void GetTargetObj()
    {

        // Scans the 12 slots 0 through 11 and adds unspoiled items not yet listed. The list only
        // grows here, and entries leave only through RemoveTargeObj, so an item can spoil after
        // being listed, which FindTarget checks.
        for (int i = 0; i <= 11; i++)
        {
            if (GameController.Instance.allPotSlot[i].objItem)
            {
                if (!GameController.Instance.allPotSlot[i].meatController.isSpoiled)
                {
                    // --- if object doesnt contains >> Add
                    if (!targetObjList.Contains(GameController.Instance.allPotSlot[i].objItem))
                    {
                        targetObjList.Add(GameController.Instance.allPotSlot[i].objItem);
                    }
                }
            }
        }
    }

    public void RemoveTargeObj(GameObject targetObj)
    {
        targetObjList.Remove(targetObj);
    }

    public void FindTarget()
    {
        if(targetObjList.Count != 0)
        {
            // Picks at random; a spoiled pick is removed and the search repeats, and because each
            // repeat shrinks the list, it ends with an unspoiled target or an empty list.
            int randomTarget = Random.Range(0, targetObjList.Count);
            currentTargetObj = targetObjList[randomTarget];
            if(currentTargetObj.GetComponent<MeatController>().isSpoiled)
            {
                RemoveTargeObj(currentTargetObj);
                // When none is left unspoiled, the fly has no target.
                currentTargetObj = null;
                FindTarget();
            }
        }
    }

    public void FinishFlyTarget()
    {
        // Setting isFly makes Update call FlyToTarget instead of scanning again.
        isFly = true;
    }

    public void FlyToTarget()
    {
        if(currentTargetObj != null)
        {
            float step = _speed * Time.deltaTime;
            // This uses world positions, while entry, exit and wandering move in local positions.
            transform.position = Vector3.MoveTowards(transform.position, currentTargetObj.transform.position, step);

            MeatController meatController = currentTargetObj.GetComponent<MeatController>();
            if (transform.position == currentTargetObj.transform.position)
            {
                // On arrival the food is marked as a fly station, the egg animation plays, and the
                // fly registers in the food's list; clearing isFly makes Update scan again instead
                // of moving.
                meatController.isFlyStation = true;
                flyAnim.SetTrigger("layEgg");

                isFly = false;
                meatController.flyObjList.Add(this);
            }

            if (meatController.isOnDragged)
            {
                // A dragged food is abandoned. idleTime is left unchanged, so at 0 the fly makes a
                // new decision on the next frame.
                isFly = false;
                isIdle = true;
                flyAnim.SetTrigger("isIdle");
            }
        }
        else
        {
            // No unspoiled food to fly to: the fly idles and thinks again.
            isFly = false;
            isIdle = true;
        }
        
    }

    public void FlyIdle()
    {
        if (isIdle)
        {
            // While idle time remains, the fly neither decides nor flies; once it runs out, a
            // decision follows with the wander patterns reset.
            if (idleTime > 0)
            {
                idleTime -= Time.deltaTime;
                thinkNext = false;
                isFly = false;
            }
            else
            {
                thinkNext = true;
                movePattern1 = false;
                movePattern2 = false;
                thinkNextPattern = false;
            }
        }

        if (thinkNext)
        {
            thinkNext = false;
            float rand = Random.value;
            // A 40% chance keeps the fly idle for 3 seconds with a fresh wander pattern. Otherwise
            // it rescans and flies if any target is listed, or idles 3 seconds when none is.
            if (rand < 0.4)
            {
                isIdle = true;
                thinkNextPattern = true;
                isFly = false;
                idleTime = 3f;
            }
            else
            {
                GetTargetObj();
                if (targetObjList.Count != 0)
                {
                    FindTarget();
                    isFly = true;
                    isIdle = false;
                }
                else
                {
                    isIdle = true;
                    thinkNextPattern = true;
                    idleTime = 3f;
                    isFly = false;
                }
            }
        }
        MoveAround();
    }

    public void MoveAround()
    {
        if (thinkNextPattern)
        {
            thinkNextPattern = false;
            movePattern1 = false;
            movePattern2 = false;
            // Each pattern has an even chance; pattern 1 starts its timer at 0, and pattern 2 runs
            // on a 3-second timer.
            int rand = Random.Range(0, 2);
            timer = 0;
            if (rand < 1)
            {
                movePattern1 = true;
                movePattern2 = false;
            }
            else
            {
                timer = 3f;
                movePattern1 = false;
                movePattern2 = true;
            }
        }

        MoveAroundPattern1();

        MoveAroundPattern2();
    }

    public void MoveAroundPattern1()
    {
        if (movePattern1)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            // The timer starts below 1, so a spot is picked at once; resetting it to 1.75 then
            // gives a new spot about every 0.75 seconds.
            if (timer < 1)
            {
                timer = 1.75f;
                RandomSpot();
            }

            var step = _speed * Time.deltaTime;
            MoveTowardTarget(randomspot, step);

            moveCount++;
            // Pattern 1 ends after 150 frames, so its length depends on frame rate; moveCount
            // carries over between runs until it reaches 150.
            if (moveCount >= 150)
            {
                thinkNextPattern = true;
                moveCount = 0;
            }
        }
    }

    public void MoveAroundPattern2()
    {
        if (movePattern2)
        {
            _angle += RotateSpeed * Time.deltaTime;

            var offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * Radius;
            // Because the centre is reset to the current position each frame, the offset works as
            // a per-frame step of length Radius whose direction turns at RotateSpeed radians per
            // second, so the path curves round.
            _centre = transform.position;
            transform.position = _centre + offset;
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            if (timer < 1)
            {
                // The timer falls from 3 to below 1 in about 2 seconds, after which a new pattern
                // is chosen.
                thinkNextPattern = true;
            }
        }
    }

    IEnumerator WaitForAnim()
    {
        // After 3 seconds, this forces a fresh decision and wander pattern.
        yield return new WaitForSeconds(3f);

        thinkNext = true;
        isIdle = false;
        isWait = true;

        movePattern1 = false;
        movePattern2 = false;

        thinkNextPattern = true;
    }

    public void IsIdle()
    {
        isIdle = true;
    }
}
