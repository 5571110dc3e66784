using UnityEngine;


public class DirectionIndicator : MonoBehaviour {

	public Transform target;
	public Transform indicatorNorm;
	public Transform alertSignal;
	private Transform[] childs;

	private Transform prevTarget;

	private Vector3 vectPrev;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		PlaceIndicatorNorm ();
	}

	void PlaceIndicatorNorm() {
		vectPrev = indicatorNorm.eulerAngles;
		indicatorNorm.LookAt (target);
		// Only yaw follows the target; the original pitch and roll are restored.
		indicatorNorm.rotation = Quaternion.Euler (new Vector3 (vectPrev.x, indicatorNorm.eulerAngles.y, vectPrev.z));
	}

	/// <summary>
	/// Activates the mentioned children of GameObject and deactivates the rest.
	/// </summary>
	/// <param name="go">Gameobject containing the sub objects</param>
	/// <param name="index">the object to be activated</param>
	public static void ActiveWithIndex(GameObject[] go, int index, bool state = true){
		// An index outside the array gives every object !state.
		for (int i = 0; i < go.Length; i++) {
            if (i == index) {
				go [i].SetActive (state);
			} else {
				go [i].SetActive (!state);
			}
		}
	}
}
