/*
 * Holds camera touch input: drag events become an axis value that a reader takes once, and
 * Instance finds this component by object name on each call.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour {

    Camera mainCamera;
    Transform cameraPivot;

    Transform cameraAnchorTalkRight;
    Transform cameraAnchorTalkLeft;
    Transform cameraAnchorSitDesk;

    TweenTransform tween;

    Vector3 initialPos;
    Quaternion initialRot;

    Transform player;

    Transform head;

    TweenPosition mainCameraTweenPos;

    float dragSpeed = 0.005f;

    bool isInputEnabled = true;

    float shakeIntensity = 1f;

    public Vector2 Axis {
        get
        {
            // Reading consumes the value: the getter returns the last drag and clears it, so a
            // second read before the next drag gets zero.
            var temp = axis;
            axis = Vector2.zero;
            return temp;
        }
        
        set {
            axis = value;
        }
    }

    Vector2 axis;
    

    public static TouchCamera Instance ()
    {
        return GameObject.Find("TouchCamera").GetComponent<TouchCamera>();
    }



	void Start () {

        // Finds the camera rig and stores the pivot's starting local pose one second after start;
        // until then these fields are null.
        StartCoroutine( Actions.DelayCall(()=> {
            mainCamera = Camera.main;
            cameraPivot = GameObject.Find("CameraPivot").transform;
            player = GameObject.Find("Player").transform;
            head = player.transform.Find("CameraAnchor");
            

            initialPos = cameraPivot.localPosition;
            initialRot = cameraPivot.localRotation;
            mainCameraTweenPos = mainCamera.GetComponent<TweenPosition>();

        },1f));

		
	}

    void OnDrag(Vector2 delta) {

        // Scales the pixel drag by screen width: at 1000 pixels wide the divisor is 5, so a
        // 50-pixel drag gives 10.
        Axis = delta / (Screen.width * dragSpeed);
    }


}
