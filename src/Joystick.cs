/*
 * Virtual thumbstick driven by UI touch events: a press places the base and knob under the finger,
 * drags move the knob within a fixed radius, and GetDirection turns the knob offset into a vector
 * no longer than 1. Only the finger that pressed first is followed until it lifts.
 */
using UnityEngine;
using System.Collections;

public class Joystick : MonoBehaviour {

	private const int NO_TOUCH = -1;
	private int touchIndex = NO_TOUCH;

	private bool isPressed = false;
	private float maxDist;
	private float minHeight; 
	private Vector3 initialPos;

	public GameObject joystickImage;
	public GameObject joystickBG;


    private bool isShiftClicked = false;
    private Coroutine shiftRelease;

    void Awake()
    {
        minHeight = GameObject.Find("UI Root").GetComponent<UIRoot>().minimumHeight;

        joystickImage = GameObject.Find("joystickImage");
        joystickBG = GameObject.Find("joystickBG");

        // Screen.height / 7 is integer division, done before scaling into UI units. At 1080 pixels
        // high and minHeight 720, 154 * 0.667 gives a radius of about 103.
        maxDist = (Screen.height / 7) * (minHeight / Screen.height);
        joystickBG.GetComponent<UITexture>().SetDimensions((int)maxDist, (int)maxDist);
    }

    void OnDrag (Vector2 delta) {

		// While one finger holds the stick, events from any other finger are ignored.
		if (touchIndex != NO_TOUCH && touchIndex != UICamera.currentTouchID)
			return;

		if (isPressed) {
            joystickImage.transform.localPosition =  initialPos - Vector3.ClampMagnitude( initialPos - (new Vector3(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y ) - new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f)) * (minHeight / Screen.height), maxDist);
        }
    }
    
    void OnPress (bool value) {

		if (touchIndex != NO_TOUCH && touchIndex != UICamera.currentTouchID)
			return;		

		isPressed = value;
		   
		if (value == true) {
			touchIndex = UICamera.currentTouchID;
            // Converts the touch from pixels around the screen centre into UI units, on the same
            // scale as maxDist.
            joystickBG.transform.localPosition = initialPos = (UICamera.currentTouch.pos - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f)) * (minHeight/Screen.height);
            joystickImage.transform.localPosition = initialPos;
        }

		if (value == false){
			touchIndex = NO_TOUCH;
            joystickImage.transform.localPosition = initialPos;
        }
	}

	public Vector2 GetDirection () {

		if (!isPressed)
			return Vector2.zero;

		// Points from the knob back to the base, opposite the drag: a knob half the radius to the
		// right gives (-0.5, 0).
		return Vector2.ClampMagnitude(initialPos - joystickImage.transform.localPosition, maxDist) / maxDist;
    }

    IEnumerator ShiftRelease ()
    {
        yield return new WaitForSeconds (0.8f);
        isShiftClicked = false;
    }


	public void Reset ()
	{
		isPressed = false;
		touchIndex = NO_TOUCH;
        joystickImage.transform.localPosition = initialPos;
    }
}
