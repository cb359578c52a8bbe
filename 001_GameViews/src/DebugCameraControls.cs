/*
 * Free-fly debug camera: each frame, unless the mouse is over UI, moves the object along its local
 * forward, right and up axes from named input axes and, while the left mouse button is held, turns
 * it by the mouse axes.
 */
using UnityEngine;

public class DebugCameraControls : MonoBehaviour
{
	public void Update() 
    {
        if( !Utils.Input.IsMouseOverUI () )
        {
            // The modifiers multiply: with Shift and Control both held, the default speed is 0.25
            // * 4 * 0.25 = 0.25.
            float speed = flySpeed;
            if( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) speed *= speedUpRatio;
            if( Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ) speed *= slowDownRatio;

            // An empty axis name turns that motion off; the move is in local space and scaled by
            // frame time.
            if(moveForwardAxisName != string.Empty)
                transform.Translate (Time.deltaTime * speed * Input.GetAxis(moveForwardAxisName) * Vector3.forward);

            if(moveRightAxisName != string.Empty)
                transform.Translate (Time.deltaTime * speed * Input.GetAxis(moveRightAxisName) * Vector3.right);

            if(moveUpAxisName != string.Empty)
                transform.Translate (Time.deltaTime * speed * Input.GetAxis(moveUpAxisName) * Vector3.up);

            if( Input.GetMouseButton(0) ) 
            {
                if(rotateRightAxisName != string.Empty)
                    transform.rotation *= Quaternion.AngleAxis( Input.GetAxis(rotateRightAxisName), Vector3.up);

                if(rotateUpAxisName != string.Empty)
                    transform.rotation *= Quaternion.AngleAxis( Input.GetAxis(rotateUpAxisName), Vector3.left);
            }
        }
	}

    public float        flySpeed        = 0.25f;
    public float        speedUpRatio    = 4.0f;
    public float        slowDownRatio   = 0.25f;

    public string       moveForwardAxisName = "Forward";
    public string       moveRightAxisName   = "Right";
    public string       moveUpAxisName      = "Up";

    public string       rotateRightAxisName = "Mouse X";
    public string       rotateUpAxisName    = "Mouse Y";
}
