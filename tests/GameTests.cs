using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the few objects it needs and drives them through the stand-in's frame loop.
public class GameTests {
    /// <summary>
    /// Resets the scene, time, input and prefs that the previous test left behind; static fields of
    /// the game's own classes, such as WheelAnimator.rotationForAll or BoatAIScript.index, are not
    /// cleared here.
    /// </summary>
    public GameTests() {
        Host.Reset();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Unlike the example's helper, this one sets the world position, so a child given a position
    /// lands at that world point (the hull sits exactly on its ship) whatever its parent's offset.
    /// </summary>
    static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new() {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // The player's ship: a root tagged Player, with its hull as a child.
    static Rigidbody Ship(Vector3 position) {
        var body = Add<Rigidbody>("Ship", position);
        // Gravity is off so the ship keeps its height in tests that don't float it; the floater
        // test turns it back on.
        body.useGravity = false;
        body.gameObject.tag = "Player";
        body.gameObject.AddComponent<PhysicsShipControl>();
        var hull = Add<MeshCollider>("Hull", position, body.transform);
        hull.gameObject.AddComponent<MeshRenderer>();
        hull.transform.localScale = new(4, 2, 10);
        return body;
    }

    /// <summary>
    /// The two boat kinds differ in the depth they keep, the number of explosions they leave and
    /// whether the manager is handed to them directly.
    /// </summary>
    [Theory]
    [InlineData("AI Boat", -2, 1, false)]
    [InlineData("AI Cruise Ship", -7, 3, true)]
    public void EnemyBoatRoamsAroundItsPivotAlertsAndEndsTheRoundOnContact(string name, float depth, int explosions, bool managerAssigned) {
        var ship = Ship(default).transform;
        var manager = Add<InGameManager>("Manager");
        manager.player = ship.gameObject;
        manager.gameOverScreen = new GameObject("Game Over");
        manager.gameOverScreen.SetActive(false);
        Add<SignalStateHandler>("Alert");
        Add<Camera>("Camera").gameObject.tag = "MainCamera";
        var sound = Add<AudioSource>("Sound", default, Camera.main.transform);
        var boat = Add<BoatAIScript>(name, new(0, 0, 5.5f));
        // The pivot is far away, so the asserts can tell the destination apart from the start: it
        // must lie 100 to 200 units from the pivot on x and on z, at the boat's depth.
        boat.pivot = Add<Transform>("Pivot", new(1000, 0, 1000));
        if (managerAssigned) boat.gameManger = manager.transform;
        var agent = boat.gameObject.AddComponent<NavMeshAgent>();
        boat.gameObject.AddComponent<MeshRenderer>();
        boat.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        boat.explosionEffect = new GameObject("Explosion").transform;
        Host.Run(0.3f);
        var destination = agent.destination;
        Assert.InRange(Math.Abs(destination.x - 1000), 100, 200);
        Assert.InRange(Math.Abs(destination.z - 1000), 100, 200);
        Assert.Equal(new[] { depth, depth }, new[] { destination.y, boat.transform.position.y });
        // Reading index twice with no frame in between must give consecutive values, so each read
        // advances the counter.
        int index = BoatAIScript.index;
        Assert.Equal(index + 1, BoatAIScript.index);

        // The ship is 100 units ahead on the boat's heading, which must show the alert;
        // GameObject.Find returns null once the alert is inactive, so 100 units behind must hide
        // it.
        ship.position = boat.transform.position + boat.transform.forward * 100;
        Host.Run(0.25f);
        Assert.NotNull(GameObject.Find("Alert"));
        ship.position = boat.transform.position - boat.transform.forward * 100;
        Host.Run(0.25f);
        Assert.Null(GameObject.Find("Alert"));
        // Eight more seconds must be enough for the boat to pick a new destination around the
        // pivot.
        Host.Run(8);
        Assert.NotEqual(destination, agent.destination);

        // Putting the ship on the boat overlaps their boxes, so the next frame's trigger pass must
        // sink the boat, spawn its explosions and start the crash sound.
        ship.position = boat.transform.position;
        Host.Frame(0.02f);
        Assert.False(boat.gameObject.activeSelf);
        Assert.Equal(explosions, Host.objects.Count(g => g.name == "Explosion(Clone)"));
        Assert.True(sound.isPlaying);
        // The game-over screen is checked just over a second later, after the delayed
        // ShowGameOver.
        Host.Run(1.02f);
        Assert.True(manager.gameOverScreen.activeSelf);
    }

    [Fact]
    public void GameOverShowsTheScreenAfterTheDelay() {
        var manager = Add<InGameManager>("Manager");
        manager.gameOverScreen = new GameObject("Game Over");
        manager.gameOverScreen.SetActive(false);
        manager.GameOver(1);
        // Forty-five frames of 0.02 s stop short of the one-second delay; five more reach it.
        Host.Run(0.9f);
        Assert.False(manager.gameOverScreen.activeSelf);
        Host.Run(0.1f);
        Assert.True(manager.gameOverScreen.activeSelf);
    }

    [Fact]
    public void CargoLandsAndIsPaidOnlyOnThePlayersShip() {
        Add<FreeRunManager>("Manager");
        var ship = Ship(default);
        var onShip = Add<CargoAnimator>("Cargo", new(10, 0, 0));
        var ashore = Add<CargoAnimator>("Cargo", new(20, 0, 0));
        // One landing spot is a child of the ship and the other a child of a separate Port, so
        // only the first cargo ends up on the player's ship.
        onShip.NewDestiantion = Add<Transform>("Land", new(0, 1, 0), ship.transform);
        ashore.NewDestiantion = Add<Transform>("Dock", new(30, 0, 0), Add<Transform>("Port"));
        // At 1.9 s the cargo has not yet left x = 10; by 3.1 s it sits on its spot, parented to
        // the ship, while the other cargo's root is Port, and the 100 paid is a single reward.
        Host.Run(1.9f);
        Assert.Equal(10, onShip.transform.position.x);
        Host.Run(1.2f);
        Assert.Equal(new Vector3(0, 1, 0), onShip.transform.position);
        Assert.Equal(ship.transform, onShip.transform.parent);
        Assert.Equal("Port", ashore.transform.root.name);
        Assert.Equal(100, PlayerPrefs.GetInt("Cash"));
    }

    [Fact]
    public void FinalWaypointSendsTheCargoDocksTheShipAndHandsOnToTheNext() {
        // The ship's hull box (4, 2, 10) at (17, 0, 28) overlaps the waypoint's 10-unit box at
        // (20, 5, 30): twice the gaps (6, 10, 4) are within the summed sizes (14, 12, 20), so the
        // trigger fires on the first frame.
        var ship = Ship(new(17, 0, 28));
        var indicator = Add<DirectionIndicator>("Indicator");
        indicator.indicatorNorm = indicator.transform;
        var next = new GameObject("Next");
        next.SetActive(false);
        var waypoint = Add<BoxCollider>("Waypoint", new(20, 5, 30)).gameObject.AddComponent<WayPointTargetScript>();
        indicator.target = waypoint.transform;
        waypoint.transform.localScale = new(10, 10, 10);
        // This yaw of 90 is the heading the ship must be turned to when it docks.
        waypoint.transform.eulerAngles = new(0, 90, 0);
        waypoint.GetComponent<BoxCollider>().isTrigger = true;
        typeof(WayPointTargetScript).GetField("isFinalORHasAnimation", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(waypoint, true);
        waypoint.nextWayPoint = next;
        waypoint.indicatorScript = indicator;
        waypoint.cargo = new[] { Add<CargoAnimator>("Cargo").gameObject };
        waypoint.cargoLandPositions = new[] { new GameObject("Land") };
        waypoint.unityEvents = new UnityEvent();
        waypoint.unityEvents.AddListener(waypoint.finalEnableAllAnimation);
        // After 1.1 s the ship must sit at the waypoint's x and z at sea level, facing its yaw;
        // the cargo must be sent to its landing spot, and the waypoint must be hidden, with the
        // next one shown and targeted.
        Host.Run(1.1f);
        Assert.Equal(new Vector3(20, 0, 30), ship.transform.position);
        Assert.Equal(90, ship.transform.eulerAngles.y, 3);
        Assert.Equal(waypoint.cargoLandPositions[0].transform, waypoint.cargo[0].GetComponent<CargoAnimator>().NewDestiantion);
        Assert.True(next.activeSelf);
        Assert.Equal(next.transform, indicator.target);
        Assert.False(waypoint.gameObject.activeSelf);
    }

    [Fact]
    public void IndicatorTurnsItsYawTowardTheTargetAndActiveWithIndexPicksOne() {
        var indicator = Add<DirectionIndicator>("Indicator");
        indicator.indicatorNorm = indicator.transform;
        indicator.transform.eulerAngles = new(10, 0, 20);
        // The target is 10 units along x from the indicator, so atan2(10, 0) gives a yaw of 90,
        // while the pitch of 10 and roll of 20 set before must stay as they were.
        indicator.target = Add<Transform>("Target", new(10, 5, 0));
        Host.Frame(0.02f);
        var angles = indicator.transform.eulerAngles;
        Assert.Equal(new[] { 10.0, 90, 20 }, new[] { angles.x, angles.y, angles.z }.Select(a => Math.Round(a, 3)));

        var objects = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
        // With true only the object at the index is on; with false, that one is off and the rest
        // are on.
        DirectionIndicator.ActiveWithIndex(objects, 1);
        Assert.Equal(new[] { false, true, false }, objects.Select(o => o.activeSelf));
        DirectionIndicator.ActiveWithIndex(objects, 1, false);
        Assert.Equal(new[] { true, false, true }, objects.Select(o => o.activeSelf));
    }

    [Fact]
    public void ShipThrustsTurnsAndDragGrowsWithTheSquareOfSpeed() {
        var ship = Ship(default);
        // Both axes at 1 for a second must move the ship forward along z and turn its yaw between
        // 1 and 90 degrees.
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 1);
        Host.Run(1);
        // The speed is read before the last frame because drag is expected to follow the speed
        // squared times dragMultiplierLinear as it stood when that frame began.
        float speedSquared = ship.velocity.sqrMagnitude;
        Host.Frame(0.02f);
        Assert.True(ship.transform.position.z > 0);
        Assert.InRange(ship.transform.eulerAngles.y, 1, 90);
        Assert.Equal(speedSquared * ship.GetComponent<PhysicsShipControl>().dragMultiplierLinear, ship.drag, 4);
    }

    [Fact]
    public void FloatersKeepTheShipOnTheWavesAndTiltIt() {
        Add<Ocean>("Ocean");
        // The ship starts 3 units under the surface with gravity on; the two floaters 4 units
        // apart must lift it to between -1 and 3, tilt it about z and let the waves push it off x
        // = 0.
        var ship = Ship(new(0, -3, 0));
        ship.useGravity = true;
        foreach (var x in new[] { -2f, 2f }) {
            var floater = Add<Floater>("Floater", new(x, -3, 0), ship.transform);
            floater.Body = ship;
            floater.LiftAcceleration = 8;
        }
        Host.Run(10);
        Assert.InRange(ship.transform.position.y, -1, 3);
        Assert.NotEqual(0, Math.Round(ship.transform.eulerAngles.z, 2));
        Assert.NotEqual(0, Math.Round(ship.transform.position.x, 2));
    }

    [Fact]
    public void AlertHidesAfterStartAndOnlyItsOwnerChangesIt() {
        var alert = Add<SignalStateHandler>("Alert");
        var (first, second) = (Add<Transform>("First"), Add<Transform>("Second"));
        Host.Run(0.1f);
        Assert.False(alert.gameObject.activeSelf);
        // First claims the alert and shows it; second's false is ignored because it is not the
        // owner; first's false hides it, and then second may show it again.
        alert.ChangeState(first, true);
        alert.ChangeState(second, false);
        Assert.True(alert.gameObject.activeSelf);
        alert.ChangeState(first, false);
        Assert.False(alert.gameObject.activeSelf);
        alert.ChangeState(second, true);
        Assert.True(alert.gameObject.activeSelf);
    }

    [Fact]
    public void TutorialStepsAtOnceOrAfterADelayAndEndsWithEveryScreenOff() {
        var tutorial = Add<TutorialManager>("Tutorial");
        tutorial.animatorss = new[] { new GameObject("1"), new GameObject("2"), new GameObject("3") };
        // Gives -1 while no screen is shown.
        int Shown() => Array.FindIndex(tutorial.animatorss, s => s.activeSelf);
        Host.Frame(0.02f);
        Assert.Equal(0, Shown());
        // A delay of 0 steps at once; a delay of 0.5 s waits those 25 frames; two more steps from
        // the last screen leave every screen off.
        tutorial.SetCurrentAniamtor(0);
        Assert.Equal(1, Shown());
        tutorial.SetCurrentAniamtor(0.5f);
        Host.Run(0.4f);
        Assert.Equal(1, Shown());
        Host.Run(0.1f);
        Assert.Equal(2, Shown());
        tutorial.SetCurrentAniamtor(0);
        tutorial.SetCurrentAniamtor(0);
        Assert.Equal(-1, Shown());
    }

    [Fact]
    public void SavedValuesReadBackAddUpAndSetObjectsLater() {
        // A key never written reads back as the default DateTime.
        Assert.Equal(new DateTime(), UtilitiesNConverters.rGetDateTimeForKey("Claim"));
        UtilitiesNConverters.rSetDateTimeForKey("Claim");
        var saved = UtilitiesNConverters.rGetDateTimeForKey("Claim");
        Assert.InRange(DateTime.Now - saved, TimeSpan.Zero, TimeSpan.FromSeconds(5));
        Assert.False(UtilitiesNConverters.rHasTimeLapsed(saved, TimeSpan.FromMinutes(1)));
        // A time two minutes back counts as more than a minute ago, while one just saved does not;
        // saving 5 and then 7 under Cash adds them up to 12.
        Assert.True(UtilitiesNConverters.rHasTimeLapsed(saved.AddMinutes(-2), TimeSpan.FromMinutes(1)));
        UtilitiesNConverters.rSaveToPlayerPref("Cash", 5);
        UtilitiesNConverters.rSaveToPlayerPref("Cash", 7);
        Assert.Equal(12, PlayerPrefs.GetInt("Cash"));

        var sender = Add<ShipControl>("Sender");
        var objects = new[] { new GameObject("A"), new GameObject("B") };
        // Any MonoBehaviour can act as sender; the change to inactive must wait the 0.5 s delay
        // and then apply to both objects.
        UtilitiesNConverters.rSetStateOfGameObject(sender, objects, false, 0.5f);
        Host.Run(0.4f);
        Assert.True(objects[1].activeSelf);
        Host.Run(0.1f);
        Assert.False(objects.Any(o => o.activeSelf));
    }

    /// <summary>
    /// Sets a single touch and runs one frame, so each call is one touch phase seen by the wheel.
    /// </summary>
    static void Touch(float x, float y, TouchPhase phase) {
        Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
        Host.Frame(0.02f);
    }

    // A quarter turn, a turn inside the dead zone, and a quarter turn high on the screen.
    [Theory]
    [InlineData(150, 400, 150, 350, 200, 90f / 720)]
    [InlineData(150, 450, 150, 450, 160, 0)]
    [InlineData(350, 400, 350, 350, 400, 0)]
    public void WheelTurnsByLowerLeftTouchesShowsTheCountAndEasesBack(float wheelY, float x0, float y0, float x1, float y1, float turn) {
        // Across the cases the wheel is 200 by 200 at (350, wheelY); for the first case the touch
        // goes from (50, 0) to (0, 50) of its centre, a quarter turn that must give rotationForAll
        // 90/720.
        var wheel = new GameObject("Wheel", typeof(RectTransform)).AddComponent<WheelAnimator>();
        ((RectTransform)wheel.transform).sizeDelta = new(200, 200);
        wheel.transform.position = new(350, wheelY, 0);
        wheel.text = Add<Text>("Text");
        Assert.True(CrossPlatformInputManager.ButtonExists("Jump"));
        Touch(x0, y0, TouchPhase.Began);
        Touch(x1, y1, TouchPhase.Moved);
        Assert.Equal(turn, WheelAnimator.rotationForAll, 4);
        // Every case, even one that turns nothing, must count its one touch.
        Assert.StartsWith("T Count: 1", wheel.text.text);
        Input.touches = new Touch[0];
        // Half a second with no touches must ease the shared rotation back to 0 and leave the
        // wheel's z angle under 89.
        Host.Run(0.5f);
        Assert.Equal(0, WheelAnimator.rotationForAll, 4);
        Assert.InRange(wheel.transform.eulerAngles.z, 0, 89);
    }

    [Fact]
    public void FacebookInitialisesAndActivatesOnceWithOneInstance() {
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured for the one frame so the test can count the activation line.
        Console.SetOut(log);
        var first = Add<FacebookManager>("Facebook");
        var second = Add<FacebookManager>("Facebook");
        Host.Frame(0.02f);
        Console.SetOut(console);
        // The first manager must stay the instance, the second must test false as destroyed, and
        // FB must be initialised with "app activated" logged exactly once.
        Assert.Equal(first, FacebookManager.instance);
        Assert.False(second);
        Assert.True(Facebook.Unity.FB.IsInitialized);
        Assert.Single(log.ToString().Split('\n'), l => l.Contains("app activated"));
    }
}
