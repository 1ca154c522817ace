/*
 * Runs one elevator of the dispatched system: OurElevatorManager assigns it a single pickup floor
 * and direction, and riders add destination floors. Update moves it a step per frame while PICKING
 * toward the pickup or TASKING toward a destination, and asks the manager for work while IDLE. On
 * arrival alertCo lets riders off, then either boards waiters through OurFloor.arrived, when the
 * stop came from PICKING, or goes straight to moveNext. moveNext serves destinations before a
 * pending pickup.
 */
using System.Collections;
using System.Collections.Generic;

using System.Linq;

using UnityEngine;

public class OurElevator : MonoBehaviour
{
    public const int STATE_STOP = -1;
    public const int STATE_IDLE = 0;
    public const int STATE_IDLE_FINDING = 1;
    public const int STATE_PICKING = 2;
    public const int STATE_TASKING = 3;

    public const int DIRECTION_NONE = 0;
    public const int DIRECTION_UP = 1;
    public const int DIRECTION_DOWN = 2;

    private static float moveSpeed = 0.05f;

    public int state;
    public int prevState;
    public int direction;
    public List<OurUser> userList;
    public int currentFloor;
    public HashSet<int> destFloor = new HashSet<int>();

    /// <summary>
    /// Pickup floor and direction set by OurElevatorManager; -1 means no pickup is pending, and the
    /// manager skips elevators that already have one.
    /// </summary>
    public int pickUpDst = -1;
    public int pickUpDir = -1;

    public int properPosition = -1;

    private OurFloor[] floors;
    private OurElevatorManager manager;
    private int count;

    void Start()
    {
        floors = FindObjectOfType<UserSpawner>().ourFloors;
        manager = FindObjectOfType<OurElevatorManager>();
    }

    void Update()
    {
        switch (state)
        {
            case STATE_STOP:
                return;

            case STATE_IDLE:
                manager.getJob(this);
                return;

            case STATE_IDLE_FINDING:
                return;

            case STATE_PICKING:
            case STATE_TASKING:
                if (direction == DIRECTION_UP)
                    transform.Translate(0, moveSpeed, 0);
                else
                    transform.Translate(0, -moveSpeed, 0);

                // While TASKING, floors that are not destinations are passed without stopping,
                // even if their buttons are lit.
                int currentFloor = getFloor(transform.position.y);

                if (currentFloor == -1)
                    return;

                this.currentFloor = currentFloor;
                // Remembers whether this arrival came from PICKING so alertCo chooses between
                // boarding and continuing.
                prevState = state;

                if (state == STATE_PICKING && currentFloor == pickUpDst)
                {
                    state = STATE_STOP;

                    // Takes the requested direction so OurUser.alert boards only users going that
                    // way.
                    direction = pickUpDir;
                    StartCoroutine(alertCo());
                }
                else if (state == STATE_TASKING && destFloor.Contains(currentFloor))
                {
                    state = STATE_STOP;
                    destFloor.Remove(currentFloor);

                    StartCoroutine(alertCo());
                }

                break;
        }
    }

    IEnumerator alertCo()
    {
        yield return new WaitForSeconds(0.3f);
        foreach (OurUser user in userList.ToArray())
        {
            if (user.alert(currentFloor))
            {
                userList.Remove(user);
                yield return new WaitForSeconds(0.3f);
            }
        }

        yield return new WaitForSeconds(0.3f);

        // The pickup fields are cleared after arrived returns; when users board, the moveNext
        // reached later through ready therefore finds no pending pickup.
        if (prevState == STATE_PICKING)
        {
            floors[currentFloor].arrived(this);
            pickUpDir = -1;
            pickUpDst = -1;
        }
        else
        {
            moveNext();
        }
    }

    public void moveNext()
    {
        var enumerator = destFloor.GetEnumerator();
        if (enumerator.MoveNext())
        {
            int next = enumerator.Current;

            if (next > currentFloor)
            {
                direction = DIRECTION_UP;
                state = STATE_TASKING;
            }
            else if (next < currentFloor)
            {
                direction = DIRECTION_DOWN;
                state = STATE_TASKING;
            }
            else
            {
                state = STATE_STOP;
                StartCoroutine(alertCo());
            }
        }
        else if (pickUpDst == -1)
        {
            direction = DIRECTION_NONE;
            state = STATE_IDLE;
        }
        else
        {
            if (currentFloor < pickUpDst)
            {
                direction = DIRECTION_UP;
                state = STATE_PICKING;
            }
            else if (currentFloor > pickUpDst)
            {
                direction = DIRECTION_DOWN;
                state = STATE_PICKING;
            }
            else
            {
                // Already on the pickup floor, so the arrival is simulated with prevState set to
                // PICKING.
                prevState = STATE_PICKING;
                direction = pickUpDir;
                state = STATE_STOP;
                StartCoroutine(alertCo());
            }
        }
    }

    int getFloor(float y)
    {
        // Same half-unit floor test as Elevator: y = 3.5 floors to 3 and maps to floor 9.
        if (Mathf.Abs(Mathf.Floor(y) + 0.5f - y) < 0.01f)
            return (int)Mathf.Floor(y) + 6;
        else
            return -1;
    }

    public void waitFor(int count)
    {
        this.count = count;
        if (count == 0)
            moveNext();
    }

    public void ready()
    {
        count--;

        if (count <= 0)
            Invoke("moveNext", 0.5f);
    }
}
