using UnityEngine;

/// <summary>
/// The camera rig the player's drag turns. Each frame it keeps to the player and turns about the
/// up axis by the horizontal drag read from TouchCamera; reading Axis clears it, so each drag
/// turns the rig once.
/// </summary>
public class FancyCamera : MonoBehaviour {

    Transform player;

    void Start () {
        player = GameObject.Find("Player").transform;
    }

    void LateUpdate () {
        transform.position = player.position;
        transform.rotation *= Quaternion.Euler(0, TouchCamera.Instance().Axis.x, 0);
    }
}
