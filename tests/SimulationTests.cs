// What the simulation does, run through the scene that the start program builds and the stand-in's frame loop, frame by frame.
using System.IO;
using System.Linq;

using UnityEngine;
using Xunit;

public class SimulationTests
{
    /// <summary>
    /// Collects everything the scripts print, because the stub's Debug.Log writes to the console.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly UserSpawner spawner;

    public SimulationTests()
    {
        // Redirecting the console before the scene is built lets lines() also see messages logged
        // during the first frames.
        System.Console.SetOut(log);
        // xUnit builds a new instance for each test, and buildScene first destroys whatever the
        // previous test left in the scene.
        spawner = Program.buildScene();
    }

    /// <summary>
    /// The log ends with a newline, so the last element is always "": two logged lines give three
    /// elements.
    /// </summary>
    string[] lines() => log.ToString().Split(System.Environment.NewLine);

    // Runs the first frame, then takes the spawner out, so that only the test's own users come.
    void withoutSpawning()
    {
        Engine.RunFrame();
        Object.Destroy(spawner.gameObject);
    }

    // Runs frames until done holds, for at most a minute of game time.
    static bool runUntil(System.Func<bool> done)
    {
        // Each frame adds timeScale / 60 seconds, so 3600 frames are a minute only while timeScale
        // is 1; checking done again returns false when the limit ran out.
        for (int i = 0; i < 3600 && !done(); i++)
            Engine.RunFrame();
        return done();
    }

    // Runs until the user has ridden the car, walked off and been destroyed; returns its height where it got off.
    static float ride(Component user, Component car)
    {
        Assert.True(runUntil(() => user.transform.parent == car.transform));
        Assert.True(runUntil(() => user.transform.parent == null));
        float y = user.transform.position.y;
        // A destroyed user compares equal to null through Object's == operator, although the
        // reference itself stays set.
        Assert.True(runUntil(() => user == null));
        return y;
    }

    [Fact]
    public void leftElevatorDeliversAUser()
    {
        withoutSpawning();
        spawner.floors[3].createUser(7);

        // Floor 7 stands at 7 - 5.5 = 1.5; the rider is expected to step off at about 1.34, give
        // or take 0.02.
        Assert.Equal(7 - 5.66f, ride(Object.FindObjectOfType<User>(), Object.FindObjectOfType<Elevator>()), 0.02f);
    }

    [Fact]
    public void passingCarStopsOnlyForUsersGoingItsWay()
    {
        withoutSpawning();
        Elevator elevator = Object.FindObjectOfType<Elevator>();
        spawner.floors[2].createUser(8);
        spawner.floors[5].createUser(1);
        spawner.floors[5].createUser(9);

        // The car starts at floor 1 and goes up, so reaching 6 means it has passed floors 2 and 5.
        Assert.True(runUntil(() => elevator.currentFloor == 6));
        Assert.Equal(new[] { 8, 9 }, elevator.userList.Select(u => u.dest).OrderBy(d => d));
        // The user going down to 1 stays behind, and floor 5's down call remains on.
        Assert.True(spawner.floors[5].downON);
    }

    [Fact]
    public void spaceKeyPrintsEachElevatorsDestinations()
    {
        withoutSpawning();
        // Index 1 is printed as "Elevator 2": the printed numbers are one above the array index.
        Object.FindObjectOfType<OurElevatorManager>().elevators[1].destFloor.Add(4);
        Input.Press(KeyCode.Space);
        Engine.RunFrame();
        // In the second frame Input.next has emptied the pressed keys, so the listing appears
        // exactly once.
        Engine.RunFrame();

        Assert.Equal(new[] { "Elevator 1 ", "Elevator 2 4 ", "Elevator 3 ", "" }, lines());
    }

    [Fact]
    public void eachSpawnBringsTheSameUserToBothBuildings()
    {
        Assert.True(runUntil(() => Object.FindObjectOfType<User>() != null));
        User user = Object.FindObjectOfType<User>();
        OurUser ourUser = Object.FindObjectOfType<OurUser>();
        Assert.Equal(user.dest, ourUser.dest);
        // Both copies of the spawned user share one destination and one height.
        Assert.Equal(user.transform.position.y, ourUser.transform.position.y);

        // 6.5 s of game time, 390 frames, yields three spawns in total.
        for (int i = 0; i < 6.5f * 60; i++)
            Engine.RunFrame();
        Assert.Equal(3, lines().Count(l => l.StartsWith("New user")));
    }

    [Fact]
    public void rightElevatorPicksUpAndDeliversAUser()
    {
        withoutSpawning();
        spawner.ourFloors[3].createUser(7);

        // The allocation is logged by createUser itself, before any frame runs; "to 1" names
        // elevators[0].
        Assert.Contains("Allocate user 3 -> 7 to 1", lines());
        OurElevator chosen = Object.FindObjectOfType<OurElevatorManager>().elevators[0];
        Assert.Equal(7 - 5.66f, ride(Object.FindObjectOfType<OurUser>(), chosen), 0.02f);
    }

    [Fact]
    public void callGoesToTheElevatorWithTheLeastEstimatedTime()
    {
        withoutSpawning();
        OurElevator[] elevators = Object.FindObjectOfType<OurElevatorManager>().elevators;
        // Floor 5 stands at 5 - 5.5 = -0.5, so position and currentFloor agree; this car is one
        // floor below the call, while the others are five floors away.
        elevators[1].transform.position = new Vector3(elevators[1].transform.position.x, -0.5f, 0);
        elevators[1].currentFloor = 5;
        spawner.ourFloors[6].createUser(2);

        Assert.Contains("Allocate user 6 -> 2 to 2", lines());
        // Only the chosen car gets a pick-up floor; the others keep -1.
        Assert.Equal(new[] { -1, 6, -1 }, elevators.Select(e => e.pickUpDst));
    }

    [Fact]
    public void callNoElevatorCanTakeWaitsForTheNextIdleOne()
    {
        withoutSpawning();
        spawner.ourFloors[2].createUser(5);
        spawner.ourFloors[4].createUser(6);
        spawner.ourFloors[6].createUser(8);
        spawner.ourFloors[9].createUser(3);

        // The call from floor 9 has no allocation at first, yet every user is eventually delivered
        // and destroyed.
        Assert.DoesNotContain(lines(), l => l.StartsWith("Allocate user 9"));
        Assert.True(runUntil(() => Object.FindObjectOfType<OurUser>() == null));
    }

    [Fact]
    public void idleElevatorTakesAUserOnItsOwnFloor()
    {
        withoutSpawning();
        // All three cars start at floor 1, so the call is made where they already stand.
        spawner.ourFloors[1].createUser(4);

        OurElevator standing = Object.FindObjectOfType<OurElevatorManager>().elevators[0];
        Assert.Equal(4 - 5.66f, ride(Object.FindObjectOfType<OurUser>(), standing), 0.02f);
    }
}
