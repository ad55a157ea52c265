/*
 * Free-fly camera control driven by named input axes. Each frame the base speed is scaled by held
 * modifier keys, then applied along local forward, right and up axes. Rotation is applied only
 * while the left mouse button is held. Nothing happens while the pointer is over UI.
 */
using UnityEngine;

public class DebugCameraControls : MonoBehaviour
{
    public float flySpeed = 0.25f;
    public float speedUpRatio = 4;
    public float slowDownRatio = 0.25f;

    public string moveForwardAxisName = "Forward";
    public string moveRightAxisName = "Horizontal";
    public string moveUpAxisName = "Vertical";
    
    public string rotateRightAxisName = "Mouse X";
    public string rotateUpAxisName = "Mouse Y";

    public void Update()
    {
        // Skips all movement and rotation so UI clicks and drags don't move the camera.
        if (Utils.Input.IsMouseOverUI() == false)
        {
            // Multipliers compound: with Shift and Control held, 0.25 × 4 × 0.25 gives a speed of
            // 0.25.
            float speed = flySpeed;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                speed *= speedUpRatio;
            }
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                speed *= slowDownRatio;
            }

            // An empty axis name switches that axis off instead of querying an undefined input.
            if (moveForwardAxisName != "")
            {
                // Translate defaults to local space, so forward means the direction the object
                // faces.
                transform.Translate(Time.deltaTime * speed * UnityEngine.Input.GetAxis(moveForwardAxisName) * Vector3.forward);
            }

            if (moveRightAxisName != "")
            {
                transform.Translate(Time.deltaTime * speed * UnityEngine.Input.GetAxis(moveRightAxisName) * Vector3.right);
            }

            if (moveUpAxisName != "")
            {
                transform.Translate(Time.deltaTime * speed * UnityEngine.Input.GetAxis(moveUpAxisName) * Vector3.up);
            }

            if (Input.GetMouseButton(0))
            {
                if (rotateRightAxisName != "")
                {
                    // Multiplying on the right turns about the object's own up axis.
                    transform.rotation = transform.rotation * Quaternion.AngleAxis(UnityEngine.Input.GetAxis(rotateRightAxisName), Vector3.up);
                }
                if (rotateUpAxisName != "")
                {
                    // Pitches about the local left axis, which has the opposite sign to a turn
                    // about Vector3.right.
                    transform.rotation = transform.rotation * Quaternion.AngleAxis(UnityEngine.Input.GetAxis(rotateUpAxisName), Vector3.left);
                }
            }
        }
    }
}
