/*
 * Turns an on-screen steering wheel by dragging a touch around it and exposes the resulting
 * steering value through the static rotationForAll. Each Update decays the value and looks for a
 * touch in the lower-left screen region that lies over this RectTransform. It rotates the wheel by
 * the angle swept around the pivot since the previous frame and derives the value from the
 * accumulated angle. Without such a touch the wheel eases back to zero.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class WheelAnimator : MonoBehaviour
{

    public Text text;
    /// <summary>
    /// Static, so all instances share one value, and each Start resets it.
    /// </summary>
    static float rotationValue = 0f;
    private Quaternion rotCache;
    private float dirSign;
    public float speedRotation = 1f;
    private float angleCache = 0f;
    private Vector2 pivot;
    private float lastInd;

    Vector3 prevFrame = new Vector3(0, 0, 0);
    int fIDMatter = -999;
    // Use this for initialization
    void Start()
    {
        rotCache = transform.rotation;
        rotationValue = 0f;
        // Screen position of the wheel's center, computed once; every swept angle is measured
        // around it.
        pivot = RectTransformUtility.WorldToScreenPoint(null, transform.position);
        Debug.Log("Screen Pivot: " + pivot + "/ Screen Coord: " + new Vector2(Screen.width, Screen.height));
    }

    void OnEnable()
    {
        //register for jump
        CrossPlatformInputManager.GetButton("Jump");
    }
    // Update is called once per frame
    void Update()
    {
        int tFingerID = -9999;

        rotationValue = Mathf.Lerp(rotationValue, 0, Time.deltaTime * 20);

        if (text)
        {
            string tFingers = string.Empty;
            tFingers += "T Count: " + Input.touches.Length;
            foreach (var item in Input.touches)
            {
                tFingers += "\nIndexFinger: " + item.fingerId;
            }
            text.text = tFingers;
        }
        foreach (var item in Input.touches)
        {
            // Only touches in the lower-left part of the screen are considered: x below 45% of the
            // width and y below 38% of the height.
            if (item.position.x < (Screen.width * 0.45f))
            {
                if (item.position.y < (Screen.height * 0.38f))
                {
                    if (item.phase == TouchPhase.Began)
                    {
                        // A new touch resets the reference point, so its first frame adds no
                        // angle.
                        prevFrame = item.position;
                        fIDMatter = item.fingerId;
                    }
                    if (RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, item.position))
                    {
                        float tAngle = 0;
                        rotationValue = GetRotationNor(prevFrame, item.position, out tAngle);
                        angleCache += tAngle;


                        // Accumulated turning is limited to two full turns each way; at exactly
                        // ±720 the wheel graphic stops turning further.
                        angleCache = Mathf.Clamp(angleCache, -720.0f, 720.0f);
                        if (Mathf.Abs(angleCache) < 720) {
                            transform.eulerAngles = new Vector3(transform.eulerAngles.x,
                                transform.eulerAngles.y, transform.eulerAngles.z + tAngle);
                        }
                        
                        if (angleCache < 10.0f && angleCache > -10.0f)
                        {
                            rotationValue = 0;
                        }
                        else
                        {
                            rotationValue = Math.Sign(angleCache);
                        }
                        // Dead zone of ±10 degrees, then sign times the fraction of 720. For
                        // example, an angleCache of 360 gives 1 × 0.5 = 0.5, and 5 gives 0.
                        rotationValue *= Mathf.Abs(angleCache / 720.0f);

                        prevFrame = item.position;
                        tFingerID = item.fingerId;
                        // Only the first qualifying touch steers in a frame.
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            fIDMatter = -1;
        }
        // No steering touch this frame, so angleCache eases toward zero by deltaTime × 2 per frame
        // and the wheel's z follows it.
        if (tFingerID < 0)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x,
                transform.eulerAngles.y, angleCache = Mathf.Lerp(angleCache, 0, Time.deltaTime * 2));
        }
    }

    float GetRotationNor(Vector2 prev, Vector2 current, out float angle)
    {
        // Movements shorter than about 0.031 inch are ignored. For example, at 320 dpi the
        // threshold is about 9.9 pixels.
        if (current == prev || ((current - prev).sqrMagnitude < Mathf.Pow(Screen.dpi * 0.031f, 2)))
        {
            angle = 0;
            return 0;
        }

        Vector3 prevPos = prev - pivot;
        Vector3 currentPos = current - pivot;

        angle = AngleBetweenVector2(prevPos, currentPos);

        // The z of the cross product gives the turn direction around the pivot: positive for
        // counterclockwise screen motion. Mathf.Sign returns 1 for zero.
        dirSign = Mathf.Sign(Vector3.Cross(prevPos, currentPos).z);
        angle *= dirSign;

        return dirSign;
    }


    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        // For vectors in the screen plane this cross product has only a z part, so its dot with
        // vec2 is 0 and Mathf.Sign gives 1; the result is the unsigned angle from 0 to 180.
        Vector3 vec1Rotated90 = Vector3.Cross(Vector3.up, vec1);
        float angle = Vector3.Angle(vec2, vec1);
        float sign = Mathf.Sign(Vector3.Dot(vec2, vec1Rotated90));
        return sign * angle;
    }

    Quaternion GetAngle(int fingerID = -9999)
    {
        if (fingerID != -9999)
            return Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z + dirSign * -1 * 300 * Time.deltaTime));

        return Quaternion.Euler(new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Stays within -1 to 1 because angleCache is clamped to ±720.
    /// </summary>
    public static float rotationForAll { get { return rotationValue; } }
}
