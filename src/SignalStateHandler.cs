/*
 * Lets the first sender claim a target object's active state; only that same sender can change it
 * again, which releases the claim.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignalStateHandler : MonoBehaviour {
	public GameObject go;
	private Transform stateOwner;

	void Start () {
		if(!go)
		{
			go = gameObject;
		}

		// The handler's own object deactivates itself shortly after start.
		Invoke("HideSelf",0.05f);

	}

	private void HideSelf()
	{
		gameObject.SetActive(false);
	}
	
	public void ChangeState(Transform sender,bool setTo)
	{
		if(!stateOwner)
	{
		go.SetActive(setTo);
		stateOwner = sender;
	}
	else if(stateOwner && sender == stateOwner)
	{
		//reversing all of the posiblity
		go.SetActive(setTo);
		stateOwner = null;
	}
	}
}
