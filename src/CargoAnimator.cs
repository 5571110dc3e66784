/*
 * Moves a cargo object onto a target. Assigning NewDestiantion stores the target and starts a
 * coroutine. It waits 2 seconds, eases the object toward the target over animTime seconds, and
 * reparents it under the target's parent. It then tells FreeRunManager whether the cargo ended up
 * under the player's hierarchy.
 */
using System.Collections;
using UnityEngine;

public class CargoAnimator : MonoBehaviour {

	private Transform destinationPoint;
    public float animTime = 1f;

    public Transform NewDestiantion{
        get{
            return destinationPoint;
        }
        set{
            destinationPoint = value;
            // Each assignment starts another coroutine, so several assignments run side by side.
            StartAnimation();
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void StartAnimation() {
        StartCoroutine(AnimationRoutine());
    }

    IEnumerator AnimationRoutine() {
        yield return new WaitForSeconds(2f);
        float timer = 0f;

        while (timer < animTime) {
            timer += Time.deltaTime;
            // The start point is the current position and the fraction rises each frame, so the
            // motion eases out. At timer >= animTime the fraction reaches 1 and the object lands
            // on the target.
            transform.position = Vector3.Lerp(transform.position, destinationPoint.position, timer / animTime);

            yield return null;
        }
        transform.SetParent(destinationPoint.parent, true);
        if (FreeRunManager._instance) {
            Debug.Log("RRRRRRRRRRRR");
            if (transform.root.tag.Contains("Player")) {
                FreeRunManager._instance.WaypointReached(true);
            } else {
                FreeRunManager._instance.WaypointReached(false);
            }
        }
    }
}
