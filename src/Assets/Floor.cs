/*
 * Holds the users waiting on one floor of the first elevator system and lights its up or down
 * button when a user is created. When an elevator arrives, it moves every user willing to board
 * into the elevator's list, clears the matching button, then reports the boarder count through
 * waitFor.
 */
using System.Collections.Generic;

using UnityEngine;



public class Floor : MonoBehaviour
{
    public GameObject[] userPrefab;
    public int floor;
    public bool upON;
    public bool downON;

    private List<User> userList = new List<User>();


    public void createUser()
    {
        int dest;
        do
        {
            // Random.Range with ints excludes 10, so destinations are 1 to 9 other than this
            // floor.
            dest = Random.Range(1,10);
        } while(dest == floor);

        createUser(dest);
    }

    public void createUser(int dest)
    {
        User user = Instantiate(userPrefab[Random.Range(0, userPrefab.Length)]).GetComponent<User>();
        user.setDest(dest);
        user.transform.position = new Vector3(-6.52f, transform.position.y - 0.16f, 0);
        user.startFade();
        userList.Add(user);

        Debug.Log("New user " + floor + " -> " + dest);

        if (dest > floor)
            upON = true;
        else if (dest < floor)
            downON = true;
    }

    public void arrived(Elevator elevator)
    {
        int count = 0;

        foreach (User user in userList.ToArray())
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
