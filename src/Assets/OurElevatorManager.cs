/*
 * Dispatches new calls for the OurElevator system. Each new user is assigned to the elevator with
 * the lowest estimated arrival cost, or queued when none can take it, and idle elevators pull
 * queued calls in arrival order. Pressing Space logs each elevator's destinations.
 */
using System.Collections.Generic;

using System.Linq;

using UnityEngine;

public class OurElevatorManager : MonoBehaviour
{
    public OurElevator[] elevators;

    private List<UserPair> waitingList = new List<UserPair>();

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            for (int i = 0; i < elevators.Length; i++)
            {
                string str = string.Empty;

                foreach(int floor in elevators[i].destFloor.ToArray())
                {
                    str += floor + " ";
                }

                Debug.Log( "Elevator " + (i + 1) + " " + str);
            }
        }
    }

    public void newUser(int floor, int userDest)
    {
        int chosen = -1;
        float leastEstimated = 999f;

        for (int i = 0; i < elevators.Length; i++)
        {
            // Stopped elevators and elevators that already hold a pickup are not candidates.
            if (elevators[i].state == OurElevator.STATE_STOP)
                continue;

            if (elevators[i].pickUpDst != -1)
                continue;

            // Cost is 1.5 per pending destination plus 0.35 per floor to the farthest destination
            // and from there to the caller. Example: at floor 3 with destinations {5, 8} and a
            // call on floor 6, 3.0 + 5 * 0.35 + 2 * 0.35 gives 5.45.
            float estimated = elevators[i].destFloor.Count * 1.5f;

            int arrivingFloor = elevators[i].currentFloor;
            foreach(int dest in elevators[i].destFloor.ToArray())
            {
                // Strictly greater keeps the first of two equally distant destinations.
                if (Mathf.Abs(elevators[i].currentFloor - dest) > Mathf.Abs(elevators[i].currentFloor - arrivingFloor))
                    arrivingFloor = dest;
            }

            estimated += Mathf.Abs(arrivingFloor - elevators[i].currentFloor) * 0.35f;
            estimated += Mathf.Abs(arrivingFloor - floor) * 0.35f;

            Debug.Log("Elevator " + (i + 1) + " estimated time : " + estimated);

            if (estimated < leastEstimated)
            {
                leastEstimated = estimated;
                chosen = i;
            }
        }

        if (chosen != -1)
        {
            Debug.Log("Allocate user " + floor + " -> " + userDest + " to " + (chosen + 1));
            elevators[chosen].pickUpDst = floor;
            elevators[chosen].pickUpDir = floor < userDest ? OurElevator.DIRECTION_UP : OurElevator.DIRECTION_DOWN;

            // A non-idle elevator reaches the pickup through its own moveNext after its
            // destinations.
            if (elevators[chosen].state == OurElevator.STATE_IDLE)
                elevators[chosen].moveNext();
        }
        else
        {
            waitingList.Add(new UserPair(floor, userDest));
        }
    }

    public void getJob(OurElevator elevator)
    {
        // Called every frame by each idle elevator; takes the oldest queued call.
        if (waitingList.Count != 0)
        {
            var pair = waitingList[0];
            waitingList.Remove(pair);

            elevator.pickUpDst = pair.floor;
            elevator.pickUpDir = pair.floor < pair.dest ? OurElevator.DIRECTION_UP : OurElevator.DIRECTION_DOWN;

            elevator.moveNext();
        }
    }
}

public class UserPair
{
    public int floor;
    public int dest;

    public UserPair(int floor, int dest)
    {
        this.floor = floor;
        this.dest = dest;
    }
}
