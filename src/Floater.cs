/*
 * Applies buoyancy each physics step. It samples the Ocean's height and normal under this point
 * and pushes the parent Rigidbody along that normal, scaled by how deep the point sits.
 */
using UnityEngine;

public class Floater : MonoBehaviour 
{
    public Rigidbody Body;
    private Ocean ocean;

    public float LiftAcceleration = 1;
    public float MaxDistance = 3;

    // Use this for initialization
    void Start() 
    {
        ocean = (Ocean)FindObjectOfType(typeof(Ocean));
    }

    // Update is called once per frame
    void FixedUpdate() 
    {
        Vector3 position = transform.position;
        float height = ocean.GetHeightAtLocation(position.x, position.z);
        Vector3 normal = ocean.GetNormalAtLocation(position.x, position.z);

        // Example: with MaxDistance 3 and the point 1.5 above the surface, 1 - 0.5 gives 0.5. At
        // or below the surface the factor is 1, and at 3 or more above it the factor is 0.
        float depthBeforeSubmerged = Mathf.Clamp(1 - (position.y - height) / MaxDistance, 0, 1);

        transform.parent.GetComponent<Rigidbody>().AddForceAtPosition(normal * depthBeforeSubmerged * LiftAcceleration * Body.mass, position);

        if (Debug.isDebugBuild)
        {
            // The green segment shows the submerged factor and the red segment fills the rest up
            // to length 5.
            Debug.DrawLine(position, position + normal * depthBeforeSubmerged * 5, Color.green);
            Debug.DrawLine(position + normal * depthBeforeSubmerged * 5, position + normal * 5, Color.red);
        }
    }
}
