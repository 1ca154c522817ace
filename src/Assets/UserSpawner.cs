using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class UserSpawner : MonoBehaviour
{
    public Floor[] floors;
    public OurFloor[] ourFloors;


    void Start()
    {
        StartCoroutine(Boo());
    }

    IEnumerator Boo()
    {
        yield return new WaitForSeconds(0.1f);

        while(true)
        {
            floors[Random.Range(1, 10)].createUser();
            yield return new WaitForSeconds(3f);
        }
    }

    void Update()
    {
        
    }
}
