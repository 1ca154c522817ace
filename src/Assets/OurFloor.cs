/*
 * Holds the users waiting on one floor of the dispatched system. Each created user is reported to
 * OurElevatorManager and lights a button. When an elevator arrives, every willing user is moved
 * into it, its button is cleared, and the boarder count is passed to waitFor.
 */
using System.Collections.Generic;

using UnityEngine;



public class OurFloor : MonoBehaviour
{
    public GameObject userPrefab;
    public int floor;
    public bool upON;
    public bool downON;

    /// <summary>
    /// Shared by all floors and looked up on the first createUser call.
    /// </summary>
    private static OurElevatorManager manager;

    private List<OurUser> userList = new List<OurUser>();


    public void createUser()
    {
        int dest;
        do
        {
            dest = Random.Range(1, 10);
        } while (dest == floor);

        createUser(dest);
    }

    public void createUser(int dest)
    {
        if (manager == null)
            manager = FindObjectOfType<OurElevatorManager>();

        OurUser user = Instantiate(userPrefab).GetComponent<OurUser>();
        user.setDest(dest);
        user.transform.position = new Vector3(4.75f, transform.position.y - 0.16f, 0);
        user.startFade();
        userList.Add(user);

        manager.newUser(floor, dest);

        if (dest > floor)
            upON = true;
        else if (dest < floor)
            downON = true;
    }

    public void arrived(OurElevator elevator)
    {
        int count = 0;

        // Iterates a copy so users can be removed from the list inside the loop.
        foreach (OurUser user in userList.ToArray())
        {
            if (user.alert(elevator, floor))
            {
                userList.Remove(user);
                elevator.userList.Add(user);

                if (user.dest > floor)
                    upON = false;
                else
                    downON = false;

                count++;
            }
        }

        elevator.waitFor(count);
    }
}
