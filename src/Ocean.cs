using UnityEngine;

/// <summary>
/// The sea's surface: the object's height plus two sine waves running along x and z.
/// </summary>
public class Ocean : MonoBehaviour {
    public float amplitude = 0.3f;
    public float length = 40f;
    public float speed = 2f;

    float WaveNumber {
        get { return 2 * Mathf.PI / length; }
    }

    float Phase(float coordinate) {
        return WaveNumber * (coordinate + speed * Time.time);
    }

    public float GetHeightAtLocation(float x, float z) {
        return transform.position.y + amplitude * (Mathf.Sin(Phase(x)) + Mathf.Sin(Phase(z)));
    }

    public Vector3 GetNormalAtLocation(float x, float z) {
        // The slope of each wave is its derivative along its own axis.
        float slope = amplitude * WaveNumber;
        return new Vector3(-slope * Mathf.Cos(Phase(x)), 1, -slope * Mathf.Cos(Phase(z))).normalized;
    }
}
