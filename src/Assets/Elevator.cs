/*
 * Runs one self-directed elevator: when idle it scans floors for a lit button, then moves a small
 * step each frame and stops at destination floors or at floors whose button matches its travel
 * direction. A stop runs alertCo to let riders off, then Floor.arrived boards waiters and calls
 * waitFor. Each boarding User calls ready, and when the count runs out moveNext picks the next
 * target.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class Elevator : MonoBehaviour
{
    public const int STATE_STOP = -1;
    public const int STATE_IDLE = 0;
    public const int STATE_UP = 1;
    public const int STATE_DOWN = 2;

    public const int DIRECTION_NONE = 0;
    public const int DIRECTION_UP = 1;
    public const int DIRECTION_DOWN = 2;

    private static float moveSpeed = 0.05f;

    public int state;
    public int direction;
    public List<User> userList;
    public int currentFloor;
    public HashSet<int> destFloor = new HashSet<int>();

    private Floor[] floors;
    private int count;


    void Start()
    {
        floors = FindObjectOfType<UserSpawner>().floors;
    }

    void Update()
    {
        if (state == STATE_STOP)
            return;

        if (state == STATE_IDLE)
        {
            // Floors are tried in the order 1, 9, 2, 8, 3, 7, 4, 6, 5, and the first lit one
            // becomes the only destination.
            for (int i = 0; i < 5; i++)
            {
                if (floors[1 + i].upON || floors[1 + i].downON)
                {
                    destFloor.Add(floors[1 + i].floor);
                    moveNext();
                    return;
                }
                
                if (floors[9 - i].upON || floors[9 - i].downON)
                {
                    destFloor.Add(floors[9 - i].floor);
                    moveNext();
                    return;
                }
            }

            return;
        }

        // Every moving state except STATE_UP moves down.
        if (state == STATE_UP)
            transform.Translate(0, moveSpeed * Time.timeScale, 0);
        else
            transform.Translate(0, -moveSpeed * Time.timeScale, 0);

        int floor = getFloor(transform.position.y);
        if (floor == -1)
            return;

        currentFloor = floor;

        if (destFloor.Contains(floor))
        {
            state = STATE_STOP;
            destFloor.Remove(floor);

            // With no destinations left, direction comes from this floor's buttons so only users
            // going that way board; DIRECTION_NONE lets either board.
            if (destFloor.Count == 0)
            {
                if (floors[currentFloor].upON)
                    direction = DIRECTION_UP;
                else if (floors[currentFloor].downON)
                    direction = DIRECTION_DOWN;
                else
                    direction = DIRECTION_NONE;
            }


            StartCoroutine(alertCo());
        }
        else if (floors[currentFloor].downON && state == STATE_DOWN
                 || floors[currentFloor].upON && state == STATE_UP)
        {
            state = STATE_STOP;
            floors[currentFloor].arrived(this);
        }
    }

    IEnumerator alertCo()
    {
        yield return new WaitForSeconds(0.3f);
        foreach (User user in userList.ToArray())
        {
            if (user.alert(currentFloor))
            {
                userList.Remove(user);
                yield return new WaitForSeconds(0.3f);
            }
        }

        yield return new WaitForSeconds(0.3f);

        // Clears the floor for the moveNext path that stops in place, where Update never removed
        // it.
        destFloor.Remove(currentFloor);
        floors[currentFloor].arrived(this);
    }

    int getFloor(float y)
    {
        // Floors sit at half-unit heights: y = -2.5 floors to -3, matches within 0.01, and gives
        // floor 3; y = 0.5 gives floor 6.
        if (Mathf.Abs(Mathf.Floor(y) + 0.5f - y) < 0.01f)
            return (int)Mathf.Floor(y) + 6;
        else
            return -1;
    }
    
    void moveNext()
    {
        // Uses whichever element the HashSet enumerates first, not the nearest.
        var enumerator = destFloor.GetEnumerator();
        if (enumerator.MoveNext())
        {
            int next = enumerator.Current;
            Debug.Log("Elevator going to " + next);

            if (next > currentFloor)
            {
                state = STATE_UP;
                direction = DIRECTION_UP;
            }
            else if (next < currentFloor)
            {
                state = STATE_DOWN;
                direction = DIRECTION_DOWN;
            }
            else
            {
                state = STATE_STOP;
                StartCoroutine(alertCo());
            }
        }
        else
        {
            direction = DIRECTION_NONE;
            state = STATE_IDLE;
        }
    }

    public void waitFor(int count)
    {
        this.count = count;
        if (count == 0)
            moveNext();
    }

    /// <summary>
    /// Each boarding User calls this once inside; the last one schedules moveNext half a second
    /// later.
    /// </summary>
    public void ready()
    {
        count--;

        if (count <= 0)
            Invoke("moveNext", 0.5f);
    }
}
