// The start: it does the part of the Unity host that the stand-in in stubs/UnityEngine doesn't. It builds what the
// scene would hold from the real classes, then runs the frame loop in real time at 60 frames a second.
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using UnityEngine;

public static class Program
{
    // The scene: two buildings of floors 0..9, indexed by floor number, each floor at the height at which the
    // elevators' getFloor reports it; the user prefabs kept out of the scene; the spawner; the elevators at floor 1.
    public static UserSpawner buildScene()
    {
        // Clears what an earlier call left in the scene, since each test builds the scene anew in
        // the same process.
        Engine.NewScene();

        GameObject userPrefab = prefab<User>();
        GameObject ourUserPrefab = prefab<OurUser>();
        Floor[] floors = new Floor[10];
        OurFloor[] ourFloors = new OurFloor[10];

        for (int i = 0; i < 10; i++)
        {
            // Floor i stands at i - 5.5 in both buildings, so floor 0 is at -5.5 and floor 9 at
            // 3.5. The two users of one spawn start at the same height.
            floors[i] = place<Floor>(-8f, i - 5.5f);
            floors[i].floor = i;
            // Floor takes an array of prefabs, OurFloor a single one.
            floors[i].userPrefab = new GameObject[] { userPrefab };

            ourFloors[i] = place<OurFloor>(3f, i - 5.5f);
            ourFloors[i].floor = i;
            ourFloors[i].userPrefab = ourUserPrefab;
        }

        UserSpawner spawner = place<UserSpawner>(0, 0);
        spawner.floors = floors;
        spawner.ourFloors = ourFloors;

        Elevator elevator = place<Elevator>(-5f, -4.5f);
        elevator.currentFloor = 1;
        elevator.userList = new List<User>();

        OurElevatorManager manager = place<OurElevatorManager>(0, 0);
        manager.elevators = new OurElevator[3];
        for (int i = 0; i < 3; i++)
        {
            manager.elevators[i] = place<OurElevator>(6f + i, -4.5f);
            manager.elevators[i].currentFloor = 1;
            manager.elevators[i].userList = new List<OurUser>();
        }

        return spawner;
    }

    static T place<T>(float x, float y) where T : Component, new()
    {
        GameObject obj = new GameObject();
        obj.transform.position = new Vector3(x, y, 0);
        return obj.AddComponent<T>();
    }

    // A user: the script with its Animator and SpriteRenderer, and a child that shows the destination floor.
    static GameObject prefab<T>() where T : Component, new()
    {
        // Kept out of the scene, so the frame loop never sends Start or Update to the prefab
        // itself, only to its Instantiate copies.
        GameObject user = new GameObject(false);
        GameObject text = new GameObject(false);
        text.AddComponent<TextMesh>();
        text.transform.parent = user.transform;
        user.AddComponent<Animator>();
        user.AddComponent<SpriteRenderer>();
        user.AddComponent<T>();
        return user;
    }

    static void Main()
    {
        buildScene();

        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++)
        {
            // IsInputRedirected is checked first because Console.KeyAvailable throws when input is
            // redirected.
            while (!System.Console.IsInputRedirected && System.Console.KeyAvailable)
            {
                if (System.Console.ReadKey(true).Key == System.ConsoleKey.Spacebar)
                    Input.Press(KeyCode.Space);
            }

            Engine.RunFrame();
            // Frame n is due n*1000/60 ms after the start, so frame 3 is due at 50 ms. A late loop
            // sleeps 0 and catches up rather than drifting.
            Thread.Sleep((int)System.Math.Max(0, frame * 1000 / 60 - clock.ElapsedMilliseconds));
        }
    }
}
