/*
 * Drives an AI boat on a NavMesh around a pivot. Start finds the InGameManager and the player,
 * moves the boat out of a box around the player's mesh, sets a first random destination, and
 * schedules two repeating calls. AlertMethod runs every 0.1 seconds and tells a SignalStateHandler
 * whether the player is close, ahead and the boat visible. ChooseRepetivitve picks a new waypoint
 * every recalculatePath seconds. On trigger contact with the player the boat ends the game, spawns
 * explosions and deactivates itself. The repeating calls rely on manager, agent and alertSignal,
 * which Start assigns first.
 */
using UnityEngine;

public class BoatAIScript : MonoBehaviour {
    public Transform pivot;
    public Transform gameManger;
    public Transform explosionEffect;
    private SignalStateHandler alertSignal;

    [SerializeField]
    Vector3 currentDistance;

    private InGameManager manager;
    private MeshRenderer rend;
    private UnityEngine.AI.NavMeshAgent agent;

    public int width = 200;
    public int height = 200;
    public int totalWayPointCount = 6;
    public float recalculatePath = 8f;

    /// <summary>
    /// Shared by all boats: each read of index returns the current count and then adds one, so
    /// reads give 0, 1, 2 and so on.
    /// </summary>
    private static int indexC = 0;

    public static int index{
        get{
            return indexC++;
        }
    }

    void Awake() {
    }

    // Use this for initialization
    void Start() {
        if (gameManger == null) {
            gameManger = GameObject.Find ("Manager").transform;
        }
        if (gameManger) {
            manager = gameManger.GetComponent<InGameManager> ();
        }

        if(pivot == null) {
            pivot = transform;
        }

        agent = GetComponent<UnityEngine.AI.NavMeshAgent> ();

        // Expand adds 1.5 to each dimension of the box's size. The loop below rerolls the boat's
        // position until it lies outside this box. When pivot is this transform, each reroll is
        // measured from the new position.
        MeshRenderer playerMR = manager.player.GetComponentInChildren<MeshCollider> ().transform.GetComponent<MeshRenderer>();
        Bounds bounds = playerMR.bounds;
        bounds.Expand (1.5f);

        while(bounds.Contains (transform.position)) {
            transform.position = GetNewWavePoint();
        }

        if (agent) {
            SetNewDestination (GetNewWavePoint());
            currentDistance = agent.destination - transform.position;
        }

        alertSignal = GameObject.Find ("Alert").transform.GetComponent<SignalStateHandler> ();
        rend = GetComponent<MeshRenderer> ();

        // AlertMethod starts at once. Path picking starts after 0.1 s and repeats every
        // recalculatePath seconds (8 by default), and only when a NavMeshAgent exists.
        InvokeRepeating ("AlertMethod",0,0.1f);
        if (agent) {
            InvokeRepeating ("ChooseRepetivitve", 0.1f, recalculatePath);
        }
    }

    void AlertMethod() {
        if (rend) {
            if (alertSignal) {
                // 60000 is a squared distance, so the range is about 245 units. A positive local z
                // means the player is in front of the boat.
                if ((transform.position - manager.player.transform.position).sqrMagnitude < 60000 &&
                 transform.InverseTransformPoint (manager.player.transform.position).z > 0 && rend.isVisible) {
                    alertSignal.ChangeState (transform, true);
                } else {
                    alertSignal.ChangeState (transform, false);
                }
            }
        }
    }

    void Update() {
        if (agent && agent.remainingDistance <= 1f) {
        }
    }

    void ChooseRepetivitve() {
        SetNewDestination(GetNewWavePoint ());
    }

    Vector3 GetNewWavePoint() {
        // Example: pivot x 100, width 200 gives 100 ± 100..200, so x is -100..0 or 200..300.
        float xPoint = pivot.position.x + Random.Range(width / 2.0f, width) * Mathf.Sign(Random.Range(-1f, 1f));
        float yPoint = -2f;

        // Waypoint depth depends on the name: any name containing "AI Cruise Ship" gets y -7, all
        // others get -2.
        if (gameObject.name.Contains("AI Cruise Ship")) {
            yPoint = -7f;
        } else {
            yPoint = -2f;            
        }
        float zPoint = pivot.position.z + Random.Range(height / 2.0f, height) * Mathf.Sign(Random.Range(-1f, 1f));

        return new Vector3(xPoint, yPoint, zPoint);
    }

    void SetNewDestination(Vector3 position) {
        agent.SetDestination (position);
        // Resume clears any stopped state so the agent moves toward the new destination.
        agent.Resume ();
    }

    void OnTriggerEnter(Collider col) {
        print("Boat: " + col.name);
        // Only colliders whose root tag contains "Player" count. Cruise ships get two extra
        // explosions, 50 units to either side along their right axis.
        if (col.transform.root.tag.Contains ("Player")) {
            gameManger.GetComponent<InGameManager> ().GameOver (1.01f);
            if (explosionEffect) {
                Instantiate (explosionEffect, transform.position, Quaternion.identity);
                if (gameObject.name.Contains("AI Cruise Ship")) {
                    Instantiate (explosionEffect, transform.position + transform.right * 50f, Quaternion.identity);
                    Instantiate (explosionEffect, transform.position + transform.right * -50f, Quaternion.identity);
                }
            }
            gameObject.SetActive (false);
            Camera.main.transform.GetChild (0).GetComponent<AudioSource> ().Play ();
        }
    }
}
