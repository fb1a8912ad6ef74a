/*
 * Turns its object every frame so it faces along the reference camera's view, using the chosen
 * axis, rotated by the camera, as up. It then clamps the pitch (the x Euler angle) to maxAngle. If
 * no camera is assigned, Awake falls back to Camera.main.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour
{
    public Camera referenceCamera;
    public bool reverseFace = false; 
    public enum Axis { up, down, left, right, forward, back };
    public Axis axis = Axis.up;
    public float maxAngle = 360.0f;

    public Vector3 GetAxis(Axis refAxis)
    {
        switch (refAxis)
        {
            case Axis.down: return Vector3.down;
            case Axis.forward: return Vector3.forward;
            case Axis.back: return Vector3.back;
            case Axis.left: return Vector3.left;
            case Axis.right: return Vector3.right;
        }

        // Axis.up falls through to this default.
        return Vector3.up;
    }

    void Awake()
    {
        if (!referenceCamera)
        {
            referenceCamera = Camera.main;
        }
    }
      
    void Update()
    {
        // The look target is one unit behind the object along the camera's view; reverseFace turns
        // the object to look the other way.
        Vector3 targetPos = transform.position + referenceCamera.transform.rotation * (reverseFace ? Vector3.forward : Vector3.back);
        Vector3 targetOrientation = referenceCamera.transform.rotation * GetAxis(axis);

        transform.LookAt(targetPos, targetOrientation);
        transform.eulerAngles = new Vector3(ClampAngle (transform.rotation.eulerAngles.x, maxAngle), transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
    }

    /// <summary>
    /// Angles over 180 count as tilts the other way. With limit 30, 350 is a tilt of 10 and stays
    /// as it is, 300 becomes 330, and 60 becomes 30. With the default limit of 360 no angle
    /// changes, and exactly 180 is returned unchanged.
    /// </summary>
    float ClampAngle(float angle, float limit)
    {

        if (angle > 180)
        {
            float flipAngle = 360 - angle;
            if (flipAngle > limit)
            {
                angle = 360 - limit;
            }
            else
            {
                return angle;
            }
        }
        if (angle < 180)
        {
            if (angle > limit && angle < 360 - limit)
            {
                angle = limit;
            }
            else
            {
                return angle;
            }
        }
        return angle;
    }  
}
