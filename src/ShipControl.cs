using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the ship's controls: moves the ship smoothly into a given position and rotation.
/// </summary>
public class ShipControl : MonoBehaviour {
    public float animateTime = 1f;

    public void SetAnimateShipTo(Vector3 position, Quaternion rotation) {
        StartCoroutine(AnimateShipRoutine(position, rotation));
    }

    IEnumerator AnimateShipRoutine(Vector3 position, Quaternion rotation) {
        Vector3 startPosition = transform.position;
        Quaternion startRotation = transform.rotation;
        float timer = 0f;

        while (timer < animateTime) {
            timer += Time.deltaTime;
            // At timer >= animateTime, t is 1 and the ship lands exactly.
            transform.position = Vector3.Lerp(startPosition, position, timer / animateTime);
            transform.rotation = Quaternion.Slerp(startRotation, rotation, timer / animateTime);
            yield return null;
        }
    }
}
