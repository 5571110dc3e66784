/*
 * Drives a Rigidbody from the input axes during physics steps, pushing along the object's forward
 * axis with the vertical axis and turning about its up axis with the horizontal axis.
 */
using UnityEngine;

public class PhysicsShipControl : ShipControl {
	private Rigidbody rigidBody;

	public float forceMagnitude = 1;
	public float torqueMagnitude = 1;
	public float dragMultiplierLinear= 1;
	public float dragMultiplierAngular = 1;

	// Use this for initialization
	void Awake () {
		rigidBody = gameObject.GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void FixedUpdate()
	{
		rigidBody.AddForce(forceMagnitude * transform.forward * Input.GetAxis("Vertical"));
		rigidBody.AddTorque(torqueMagnitude * transform.up * Input.GetAxis("Horizontal"));

		//slows ship down
		rigidBody.drag = rigidBody.velocity.sqrMagnitude * dragMultiplierLinear;
		// Drag grows with squared speed. For example, a velocity magnitude of 3 with multiplier 1
		// gives drag 9, so faster motion is damped harder.
		rigidBody.angularDrag = rigidBody.angularVelocity.sqrMagnitude * dragMultiplierAngular;
	}
}
