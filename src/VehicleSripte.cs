/*
 * Drives a NavMeshAgent around a looping list of waypoint objects. Each frame Update calls
 * Patrolling, which compares positions with height zeroed, moves to the next index once within
 * minWaypointDistance, wraps from maxWaypoint to 0, and re-targets the agent.
 */
using UnityEngine;

using UnityEngine.AI;

public class VehicleSripte : MonoBehaviour {
    public GameObject[ ] waypoints;
    public float minWaypointDistance = 3.0f;
    public int curWaypoint;
    /// <summary>
    /// maxWaypoint is set by hand here and must be a valid index into waypoints, or
    /// waypoints[curWaypoint] throws after the increment.
    /// </summary>
    public int maxWaypoint;

    private NavMeshAgent agent;

    // Start is called before the first frame update
    private void Start() {
        agent = GetComponent < NavMeshAgent > ();
    }

    // Update is called once per frame
    private void Update() {
        Patrolling();

    }

    public void Patrolling() {
        Vector3 curPosition = transform.position;
        curPosition.y = 0;
        Vector3 curWaypointPosition = waypoints[curWaypoint].transform.position;
        curWaypointPosition.y = 0;
        if (Vector3.Distance(curPosition, curWaypointPosition) <= minWaypointDistance) {
            if (curWaypoint == maxWaypoint) {
                curWaypoint = 0;
            }
            else {
                curWaypoint++;
            }
        }
        agent.SetDestination(waypoints[curWaypoint].transform.position);
    }
}
