/*
 * A trigger waypoint in a chain. When a collider whose root is tagged with Player enters, it can
 * fire its events and move the ship onto its own spot. It then points the direction indicator at
 * the next waypoint, activates that waypoint, and deactivates itself.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class WayPointTargetScript : MonoBehaviour
{
	public GameObject nextWayPoint;
	public DirectionIndicator indicatorScript;
	public UnityEvent unityEvents;
	public GameObject[] cargo;
	public GameObject[] cargoLandPositions;
	[SerializeField]
	private bool isFinalORHasAnimation;


	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerEnter(Collider col)
	{
		print("ENTERE: " + col.name);
		// The root's tag is checked, so any child collider of the player counts.
		if (col.transform.root.tag.Contains("Player"))
		{
			if (isFinalORHasAnimation)
			{
				//animate the ship
				ExecuteCargoLogic();
				AnimateShip(col.transform.root.GetComponent<ShipControl>());
			}

			if (nextWayPoint)
			{
				indicatorScript.target = nextWayPoint.transform;
				nextWayPoint.SetActive(true);
			}

			// Deactivating stops this waypoint from firing again.
			gameObject.SetActive(false);
		}
	}

	void ExecuteCargoLogic()
	{
		unityEvents.Invoke();
	}

	public void finalEnableAllAnimation()
	{
		int tIndex = 0;
		foreach (var item in cargo)
		{
			// Cargo and land positions pair by index, so cargoLandPositions needs at least as many
			// entries as cargo.
			item.GetComponent<CargoAnimator>().NewDestiantion = cargoLandPositions[tIndex].transform;
			tIndex++;
		}
	}

	public void AnimateShip(ShipControl control)
	{
		if (control)
		{
			// Keeps the ship's own height and takes only x, z and rotation from this waypoint.
			control.SetAnimateShipTo(new Vector3(this.transform.position.x, control.transform.position.y, this.transform.position.z), this.transform.rotation);
		}

	}
}
