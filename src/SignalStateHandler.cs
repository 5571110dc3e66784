using UnityEngine;
using UnityEngine.UI;

public class SignalStateHandler : MonoBehaviour {
	public GameObject go;
	private Transform stateHandler;

	void Start () {
		if(!go)
		{
			go = gameObject;
		}

		// The object hides itself 0.05 seconds after start, so it begins hidden once Start has
		// run.
		Invoke("rrrrr",0.05f);

	}

	private void rrrrr()
	{
		gameObject.SetActive(false);
	}
	
	public void ChangeState(Transform sender,bool setTo)
	{
		// The first sender to call takes ownership; after that only that same sender can change
		// the state again, and doing so releases ownership.
		if(!stateHandler)
	{
		go.SetActive(setTo);
		stateHandler = sender;
	}
	else if(stateHandler && sender == stateHandler)
	{
		//reversing all of the posiblity
		go.SetActive(setTo);
		stateHandler = null;
	}
	}
}
