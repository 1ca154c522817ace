/*
 * Animates one passenger of the first system: it fades in on spawn, walks into an Elevator when
 * Floor.arrived asks it to board, rides as a child of the elevator, and walks off and fades out
 * when its floor is reached. Boarding adds the user's destination to the elevator and calls ready,
 * which is how the elevator learns the car is loaded.
 */
using System.Collections;

using UnityEngine;


public class User : MonoBehaviour
{
    static float moveSpeed = 0.02f;
    static int delta = 50;

    private Animator anim;
    private SpriteRenderer sr;
    private TextMesh destFloorText;

    private int direction = 1;
    public int dest;

	void Awake()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        destFloorText = GetComponentInChildren<TextMesh>();
	}

    public void setDest(int dest)
    {
        this.dest = dest;
        destFloorText.text = dest.ToString();
    }

    void flip()
    {
        transform.Rotate(0, 180, 0);
        direction *= -1;
        destFloorText.gameObject.transform.Rotate(0, 180, 0);
    }

    public void startFade()
    {
        StartCoroutine(fadeInCo());
    }

    IEnumerator fadeInCo()
    {
        // Alpha is dropped by one first, then raised 0.05 per frame until it passes 1, about 21
        // frames from an opaque start.
        sr.color -= new Color(0, 0, 0, 1);
        destFloorText.color -= new Color(0, 0, 0, 1);

        while(sr.color.a <= 1f)
        {
            sr.color += new Color(0, 0, 0, 0.05f);
            destFloorText.color += new Color(0, 0, 0, 0.05f);
            yield return null;
        }
    }

    IEnumerator fadeOutCo()
    {
        // Lowers alpha 0.05 per frame until it drops below zero, then destroys the object.
        while(sr.color.a >= 0)
        {
            sr.color -= new Color(0, 0, 0, 0.05f);
            destFloorText.color -= new Color(0, 0, 0, 0.05f);
            yield return null;
        }

        Destroy(this.gameObject);
    }

    public bool alert(Elevator elevator, int floor)
    {
        // Boards only if the elevator is not heading away from the destination, so an elevator
        // with DIRECTION_NONE takes anyone.
        if (elevator.direction != Elevator.DIRECTION_DOWN && dest > floor
            || elevator.direction != Elevator.DIRECTION_UP && dest < floor)
        {
            StartCoroutine(takeElevatorCo(elevator));
            return true;
        }

        return false;
    }

    public bool alert(int floor)
    {
        if (dest != floor)
            return false;

        StartCoroutine(takeOffCo());

        return true;
    }

    IEnumerator takeElevatorCo(Elevator target)
    {
        anim.SetBool("Walking", true);
        // Turns around first when the elevator lies behind the way the sprite faces.
        if (direction * (target.transform.position.x - transform.position.x) < 0)
            flip();

        float diff = (target.transform.position.x - transform.position.x) / delta;
        for (int i = 0; i < delta; i++)
        {
            transform.position += new Vector3(diff, 0, 0);
            yield return null;
        }

        anim.SetBool("Walking", false);
        anim.SetBool("InElevator", true);
        transform.parent = target.transform;

        // Several riders with the same destination add it only once.
        if (!target.destFloor.Contains(dest))
            target.destFloor.Add(dest);

        target.ready();
    }

    IEnumerator takeOffCo()
    {
        anim.SetBool("InElevator", false);
        anim.SetBool("Walking", true);
        transform.parent = null;

        // Always walks off toward positive x, facing that way first.
        if (direction != 1)
            flip();

        for(int i = 0; i < 40; i++)
        {
            transform.position += new Vector3(moveSpeed, 0, 0);
            if (i == 19)
                StartCoroutine(fadeOutCo());

            yield return null;
        }
    }
}
