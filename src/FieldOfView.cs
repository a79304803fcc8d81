/*
 * Once a second, checks whether any object on the target layers lies inside a cone in front of
 * this object with no obstacle in between, and writes the answer to the VictimScript on the same
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;


public class FieldOfView : MonoBehaviour {

    public float viewRadius;
    [Range (0, 360)]
    public float viewAngle;

    public LayerMask targetMask;
    public LayerMask obstacleMask;

    [HideInInspector]
    public List<Transform> visibleTargets = new List<Transform> ();

    VictimScript victimScript;

    void Start()
    {
        victimScript = gameObject.GetComponent<VictimScript>();
        // Started by name with a 1-second delay, so a sweep runs once a second for as long as the
        // object lives.
        StartCoroutine ("FindTargetsWithDelay", 1f);
           
    }

    IEnumerator FindTargetsWithDelay (float delay) {
        while (true) {
            yield return new WaitForSeconds (delay);
            FindVisibleTargets ();
        }
    }

    void FindVisibleTargets() {
        visibleTargets.Clear ();
        // Reset first, so Detected ends true only if this sweep sees a target; one visible target
        // is enough.
        victimScript.Detected = false;
        Collider[] targetsInViewRadius = Physics.OverlapSphere (transform.position, viewRadius, targetMask);

        for (int i = 0; i < targetsInViewRadius.Length; i++) {
            Transform target = targetsInViewRadius[i].transform;
            Vector3 dirToTarget = (target.position - transform.position).normalized;
            // The cone is split evenly around forward: a viewAngle of 90 accepts targets within 45
            // degrees either side.
            if (Vector3.Angle (transform.forward, dirToTarget) < viewAngle / 2) {
                float distanceToTarget = Vector3.Distance (transform.position, target.position);

                if (!Physics.Raycast (transform.position, dirToTarget, distanceToTarget, obstacleMask)) {
                    victimScript.Detected = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns a flat unit vector for a yaw measured clockwise from +Z: 0 gives (0,0,1) and 90
    /// gives (1,0,0). A local angle first adds this object's own yaw.
    /// </summary>
    public Vector3 DirFromAngle( float angleInDegrees, bool angleIsGlobal ) {
        if (!angleIsGlobal) {
            angleInDegrees += transform.eulerAngles.y;
        }
        return new Vector3 (Mathf.Sin(angleInDegrees * Mathf.Deg2Rad),0,Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
}
