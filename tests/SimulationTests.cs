// The jobs, run through the scene that the start program builds and the stand-in's frame loop, frame by frame.
using System.IO;
using System.Linq;

using UnityEngine;
using Xunit;

public class SimulationTests
{
    readonly StringWriter log = new StringWriter();
    readonly UserSpawner spawner;

    public SimulationTests()
    {
        System.Console.SetOut(log);
        spawner = Program.buildScene();
    }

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
        Assert.True(runUntil(() => user == null));
        return y;
    }

    [Fact]
    public void leftElevatorDeliversAUser()
    {
        withoutSpawning();
        spawner.floors[3].createUser(7);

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

        Assert.True(runUntil(() => elevator.currentFloor == 6));
        Assert.Equal(new[] { 8, 9 }, elevator.userList.Select(u => u.dest).OrderBy(d => d));
        Assert.True(spawner.floors[5].downON);
    }

    [Fact]
    public void spaceKeyPrintsEachElevatorsDestinations()
    {
        withoutSpawning();
        Object.FindObjectOfType<OurElevatorManager>().elevators[1].destFloor.Add(4);
        Input.Press(KeyCode.Space);
        Engine.RunFrame();
        Engine.RunFrame();

        Assert.Equal(new[] { "Elevator 1 ", "Elevator 2 4 ", "Elevator 3 ", "" }, lines());
    }
}
