// The host's part: builds one scene from the game's classes, as a Unity scene would wire them, and plays a
// short session through the stand-in's frame loop and input.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

// Makes a named object under parent at a local offset and returns its T; for Transform or
// RectTransform that is the component every object already has, and the ?? keeps a second one from
// being added.
T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new() {
    var go = new GameObject(name);
    go.transform.SetParent(parent);
    go.transform.localPosition = position;
    return go.GetComponent<T>() ?? go.AddComponent<T>();
}

// A fixed seed makes every Random.Range draw repeat from run to run.
Random.InitState(7);
// A key that was never written reads back as the default DateTime.
var last = UtilitiesNConverters.rGetDateTimeForKey("LastSession");
Debug.Log("Last session: " + last + ", over a minute ago: " + UtilitiesNConverters.rHasTimeLapsed(last, System.TimeSpan.FromMinutes(1)));

var camera = Add<Camera>("Main Camera");
// Camera.main finds the camera by this tag; the crash sound is a child of it.
camera.gameObject.tag = "MainCamera";
var sound = Add<AudioSource>("Crash Sound", default, camera.transform);

var body = Add<Rigidbody>("Ship");
var ship = body.gameObject;
ship.tag = "Player";
var control = ship.AddComponent<PhysicsShipControl>();
control.forceMagnitude = 10;
control.dragMultiplierLinear = 0.01f;
Add<MeshRenderer>("Hull", default, ship.transform).gameObject.AddComponent<MeshCollider>().transform.localScale = new(4, 2, 10);
// One floater under each corner of the hull, half a unit below the ship's origin, and all of them
// lift the same body.
foreach (var (x, z) in new[] { (-1.5f, -4f), (1.5f, -4f), (-1.5f, 4f), (1.5f, 4f) }) {
    var floater = Add<Floater>("Floater", new(x, -0.5f, z), ship.transform);
    floater.Body = body;
    floater.LiftAcceleration = 5;
}

var manager = Add<InGameManager>("Manager");
manager.player = ship;
manager.gameOverScreen = new GameObject("Game Over Screen");
// The screen stays hidden until the manager's delayed game over shows it, and the last sail waits
// for that.
manager.gameOverScreen.SetActive(false);
manager.gameObject.AddComponent<FreeRunManager>();
Add<FacebookManager>("Facebook");
// A duplicate manager; once the first frame has run it must test false as destroyed.
var secondFacebook = Add<FacebookManager>("Facebook (copy)");
Add<Ocean>("Ocean");
Add<SignalStateHandler>("Alert");

// Rides 3 units above the ship; indicatorNorm is its own transform, so the yaw that Report prints
// is the one the indicator turns.
var indicator = Add<DirectionIndicator>("Indicator", new(0, 3, 0), ship.transform);
indicator.indicatorNorm = indicator.transform;

// Builds a trigger box 10 units on a side that hands on to next and steers the shared indicator;
// its event starts with no listeners.
WayPointTargetScript Waypoint(string name, Vector3 position, GameObject next) {
    var waypoint = Add<BoxCollider>(name, position).gameObject.AddComponent<WayPointTargetScript>();
    waypoint.transform.localScale = new(10, 10, 10);
    waypoint.GetComponent<BoxCollider>().isTrigger = true;
    waypoint.nextWayPoint = next;
    waypoint.indicatorScript = indicator;
    waypoint.unityEvents = new UnityEvent();
    return waypoint;
}
var final = Waypoint("Final Waypoint", new(0, 0, 60), null);
// The flag is private, so it is set through reflection, as the tests do.
typeof(WayPointTargetScript).GetField("isFinalORHasAnimation", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(final, true);
final.cargo = new[] { Add<CargoAnimator>("Cargo 0", new(-8, 2, 58)).gameObject, Add<CargoAnimator>("Cargo 1", new(-8, 2, 62)).gameObject };
// Two landing spots on the ship, 1 up and 2 units fore and aft, one for each cargo.
final.cargoLandPositions = new[] { Add<Transform>("Land 0", new(0, 1, -2), ship.transform).gameObject, Add<Transform>("Land 1", new(0, 1, 2), ship.transform).gameObject };
final.unityEvents.AddListener(final.finalEnableAllAnimation);
// Stays hidden until the first waypoint hands on to it.
final.gameObject.SetActive(false);
var first = Waypoint("Waypoint", new(5, 0, 30), final.gameObject).gameObject;
indicator.target = first.transform;

// The AI boat starts 80 units past its pivot on z; the ship must touch its trigger box, 20 by 10
// by 20, to crash.
var boat = Add<BoatAIScript>("AI Boat", new(0, -2, 180));
boat.pivot = Add<Transform>("AI Boat Pivot", new(0, 0, 100));
boat.width = boat.height = 10;
boat.gameObject.AddComponent<NavMeshAgent>();
boat.gameObject.AddComponent<MeshRenderer>();
boat.gameObject.AddComponent<BoxCollider>().isTrigger = true;
boat.transform.localScale = new(20, 10, 20);
// The template for explosions; its copies are named Explosion(Clone), which the count after the
// crash relies on.
boat.explosionEffect = new GameObject("Explosion").transform;

var tutorial = Add<TutorialManager>("Tutorial");
tutorial.animatorss = Enumerable.Range(1, 3).Select(i => new GameObject("Tutorial Screen " + i)).ToArray();
// A 200 by 200 rect at (150, 150) gives the wheel a screen rectangle from 50 to 250 on both axes.
var wheel = new GameObject("Wheel", typeof(RectTransform)).AddComponent<WheelAnimator>();
((RectTransform)wheel.transform).sizeDelta = new(200, 200);
wheel.transform.position = new(150, 150, 0);
wheel.text = Add<Text>("Touch Count");

// GameObject.Find sees only active objects, so alert True means the alert is shown, and a tutorial
// index of -1 means no screen is.
void Report(string what) {
    Debug.Log($"{Time.time:F1}s {what}: ship {ship.transform.position}, AI boat {boat.transform.position}, indicator yaw {indicator.transform.eulerAngles.y:F0}, " +
        $"alert {GameObject.Find("Alert") != null}, tutorial screen {System.Array.FindIndex(tutorial.animatorss, s => s.activeSelf)}, " +
        $"wheel {WheelAnimator.rotationForAll:F3}, cash {PlayerPrefs.GetInt("Cash")}, game over {manager.gameOverScreen.activeSelf}");
}

// Holds full throttle one 0.02 s frame at a time, reporting every 50 frames (once a second), until
// the condition holds, then releases the throttle.
void Sail(System.Func<bool> until) {
    Input.SetAxis("Vertical", 1);
    while (!until()) {
        Host.Frame(0.02f);
        if (Time.frameCount % 50 == 0) Report("sailing");
    }
    Input.SetAxis("Vertical", 0);
}

// The first frame runs every Start, so the duplicate manager is already settled when it is
// checked.
Host.Frame(0.02f);
Debug.Log("Second Facebook manager destroyed: " + !secondFacebook);
Report("start");
// Both points lie inside the wheel, at (50, 0) and then (0, 50) from its centre: the quarter turn
// whose result the first wheel test case checks as 90/720.
Input.touches = new[] { new Touch { position = new Vector2(200, 150), phase = TouchPhase.Began } };
Host.Frame(0.02f);
Input.touches = new[] { new Touch { position = new Vector2(150, 200), phase = TouchPhase.Moved } };
Host.Frame(0.02f);
Report("wheel turned, " + wheel.text.text.Replace('\n', ' '));
Input.touches = new Touch[0];
// A delay of 0 steps the tutorial at once; a delay of 2 steps it again two seconds later.
tutorial.SetCurrentAniamtor(0);
tutorial.SetCurrentAniamtor(2);
// Sails until the first waypoint has handed on and the final one has gone inactive too.
Sail(() => !first.activeSelf && !final.gameObject.activeSelf);
// The idle seconds give the cargo time to reach the deck and be paid.
Host.Run(1);
Report("docked at the final waypoint");
Host.Run(3);
Sail(() => manager.gameOverScreen.activeSelf);
Debug.Log("Explosions: " + Host.objects.Count(g => g.name == "Explosion(Clone)") + ", crash sound playing: " + sound.isPlaying);
// Hides the indicator and the wheel; one frame runs before the check reads the indicator.
UtilitiesNConverters.rSetStateOfGameObject(manager, new[] { indicator.gameObject, wheel.gameObject }, false);
Host.Frame(0.02f);
Debug.Log("HUD hidden: " + !indicator.gameObject.activeSelf);
UtilitiesNConverters.rSetDateTimeForKey("LastSession");
