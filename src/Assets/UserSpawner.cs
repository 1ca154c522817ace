/*
 * Every three seconds, after a 0.1 second delay, creates the same random call, with origin and
 * destination from 1 to 9, in both the Floor and OurFloor arrays, which are indexed by floor
 * number.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class UserSpawner : MonoBehaviour
{
    public Floor[] floors;
    public OurFloor[] ourFloors;


    void Start()
    {
        StartCoroutine(spawnCo());
    }

    IEnumerator spawnCo()
    {
        yield return new WaitForSeconds(0.1f);

        while(true)
        {
            int floor = Random.Range(1, 10);
            int dest;
            do
            {
                dest = Random.Range(1, 10);
            } while (dest == floor);

            floors[floor].createUser(dest);
            ourFloors[floor].createUser(dest);
            yield return new WaitForSeconds(3f);
        }
    }

    void Update()
    {
        
    }
}
