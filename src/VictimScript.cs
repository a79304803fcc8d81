/*
 * Controls a pedestrian that patrols waypoints on a NavMeshAgent, flees from Player after a hit by
 * a collider tagged Weapon, and alerts other Victim-tagged objects through Witness. OnTriggerEnter
 * drives damage: each hit lowers health, stops the agent, plays effects and sounds and calls
 * RunFrom. At zero health Death runs, and the Resuraction coroutine revives the victim fifteen
 * seconds later at the next waypoint. While Attacked, Update drains callingBar and, once it
 * reaches zero, swaps UI elements and freezes time. Resume restarts the agent after a hit stops
 * it.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.AI;

public class VictimScript : MonoBehaviour {
    public float minWaypointDistance = 0.1f;
    public Transform Player;
    private PlayerScript playerScript;
    private NavMeshAgent agent;
    private Transform startTransform;
    private Vector3 previousPosition;
    private Animator anim;
    public float curSpeed;
    public float multiplyBy;

    private float nextTurnTime;
    public float speed;
    public bool Attacked;
    public bool idleNPC;
    public bool runningNPC;
    public bool Detected;
    public GameObject[ ] waypoints;
    public int curWaypoint;
    public int maxWaypoint;
    public int health;
    public GameObject[ ] effects;
    public GameObject[ ] pointToEffect;
    public GameObject[ ] Victims;
    public GameObject[ ] uiElements;
    public UIProgressBar callingBar;
    private AudioSource myAudio;
    public AudioClip[ ] audioList;

    // Start is called before the first frame update
    private void Start() {
        playerScript = Player.GetComponent < PlayerScript > ();
        agent = GetComponent < NavMeshAgent > ();
        // With 5 waypoints this gives 4, so indices 0 to 4 loop; an empty array gives -1 and
        // Patrolling then indexes out of range.
        maxWaypoint = waypoints.Length - 1;
        anim = GetComponent < Animator > ();
        // The search runs once, and if this object is tagged Victim it is included; its own
        // Witness call then does nothing because Attacked is already true.
        Victims = GameObject.FindGameObjectsWithTag("Victim");
        myAudio = GetComponent < AudioSource > ();
        agent.speed = speed;
    }

    // Update is called once per frame
    private void Update() {
        if (agent.isStopped == false) {
            Vector3 curMove = transform.position - previousPosition;
            // Speed comes from displacement since the last unstopped frame, e.g. 0.05 units over
            // 0.02 s gives 2.5, and feeds the CurrentSpeed animator parameter.
            curSpeed = curMove.magnitude / Time.deltaTime;
            previousPosition = transform.position;
            if (!Attacked && !idleNPC) {
                Patrolling();

            }
            // nextTurnTime throttles re-planning: RunFrom sets it 0.2 s ahead, and a Boundary hit
            // sets it 5 s ahead so that escape route is kept longer.
            if (Attacked == true && Detected == true && Time.time > nextTurnTime) {
                RunFrom();
            }

            anim.SetFloat("CurrentSpeed", curSpeed);
        }

        if (Attacked) {
            // Dividing by 50 drains a full bar of 1 in about 50 seconds of game time.
            callingBar.value -= Time.deltaTime / 50;
            if (callingBar.value == 0) {
                uiElements[1].SetActive(true);
                uiElements[2].SetActive(false);
                if (!myAudio.isPlaying) {
                    myAudio.PlayOneShot(audioList[4]);
                }

                // With timeScale 0, deltaTime becomes 0, so the bar stops draining.
                Time.timeScale = 0;
            }
        }
        // curSpeed is only refreshed while the agent runs, so after a hit stops it the last value
        // stays; when that is 0 the victim faces the player.
        if (curSpeed == 0 && Attacked == true) {
            gameObject.transform.LookAt(Player);
        }
    }
    public void Patrolling() {
        // Speed is reset every frame from runningNPC; the braced block below is a plain scope and
        // runs in both cases.
        if (!runningNPC)
            agent.speed = 1f;
        if (runningNPC)
            agent.speed = 3f;
        {
            Vector3 curPosition = transform.position;
            curPosition.y = 0;
            Vector3 curWaypointPosition = waypoints[curWaypoint].transform.position;
            curWaypointPosition.y = 0;
            // The 0.1 default is much tighter than the vehicle's 3, so the agent must nearly reach
            // the waypoint's horizontal position before advancing.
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
    public void Death() {
        agent.isStopped = true;

        myAudio.PlayOneShot(audioList[3]);
        GetComponent < CapsuleCollider > ().enabled = false;
        playerScript.Counter();
        effects[1].SetActive(true);
        // The int overload excludes the upper bound, so DeathStat gets 1 to 12; Resuraction sets
        // it back to 0.
        int animIndex = Random.Range(1, 13);
        anim.SetBool("CallingPolice", false);
        anim.SetInteger("DeathStat", animIndex);
        uiElements[0].SetActive(false);

    }

    public void RunFrom() {
        agent.speed = 3;
        startTransform = transform;
        // Facing away from Player and stepping multiplyBy units forward gives the flee point, e.g.
        // multiplyBy 10 yields a point 10 units directly away from the player.
        transform.rotation = Quaternion.LookRotation(transform.position - Player.position);
        Vector3 alteredPosition = transform.position + transform.forward * multiplyBy;
        NavMeshHit hit;
        // The point is snapped to the nearest Walkable navmesh position within 5 units.
        NavMesh.SamplePosition(alteredPosition, out hit, 5f, 1 << NavMesh.GetAreaFromName("Walkable"));
        nextTurnTime = Time.time + 0.2f;
        transform.position = startTransform.position;
        transform.rotation = startTransform.rotation;
        agent.SetDestination(hit.position);

    }
    public void Witness() {
        // Only a victim with health still at 4, Detected set and not yet attacked starts calling
        // police.
        if (Detected == true && health == 4 && Attacked == false) {
            Attacked = true;
            anim.SetBool("CallingPolice", true);
            uiElements[0].SetActive(true);
            myAudio.PlayOneShot(audioList[2]);
        }
    }
    public void Resume() {
        agent.isStopped = false;

        anim.ResetTrigger("Punched");

    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Weapon") {
            if (health >= 1) {
                // Disabling the weapon's SphereCollider stops it from registering further trigger
                // hits.
                other.GetComponent < SphereCollider > ().enabled = false;
                Attacked = true;
                agent.isStopped = true;

                anim.SetTrigger("Punched");
                for (int i = 0; i < Victims.Length; i++) {
                    Victims[i].GetComponent < VictimScript > ().Witness();
                }
                // From the revived value of 4, the fourth hit brings health to 0, and the check
                // below runs Death in the same call.
                health--;
                effects[0].transform.position = pointToEffect[0].transform.position;
                effects[0].SetActive(true);
                uiElements[0].SetActive(true);

                myAudio.volume = Random.Range(0.3f, 1f);


                myAudio.PlayOneShot(audioList[0]);
                myAudio.PlayOneShot(audioList[1]);
                RunFrom();
            }
            if (health <= 0) {
                // Clearing Attacked stops the bar drain and the turning toward the player while
                // dead.
                Attacked = false;

                Death();
                StartCoroutine("Resuraction");
            }
        }
        if (other.gameObject.tag == "Boundary" && Attacked) {
            // A boundary hit turns the victim away from it and targets a point 15 units beyond,
            // with a 5 s delay so RunFrom does not override it.
            transform.rotation = Quaternion.LookRotation(transform.position - other.transform.position);
            nextTurnTime = Time.time + 5f;
            Vector3 alteredPosition = transform.position + transform.forward * 15f;
            NavMeshHit hit;
            NavMesh.SamplePosition(alteredPosition, out hit, 5f, 1 << NavMesh.GetAreaFromName("Walkable"));
            transform.position = startTransform.position;
            transform.rotation = startTransform.rotation;
            agent.SetDestination(hit.position);


        }
    }

    IEnumerator Resuraction() {
        yield return new WaitForSeconds(15f);
        effects[1].SetActive(false);
        anim.SetTrigger("Alive");
        anim.SetInteger("DeathStat", 0);
        GetComponent < CapsuleCollider > ().enabled = true;
        health = 4;
        callingBar.value = 1;
        agent.isStopped = false;
        // Revival advances to the next waypoint with wrap-around, and Warp places the agent there
        // directly instead of walking.
        if (curWaypoint == maxWaypoint) {
            curWaypoint = 0;
        }
        else if (curWaypoint < maxWaypoint) {
            curWaypoint++;
        }
        agent.Warp(waypoints[curWaypoint].transform.position);
        // Two objects identified by name get a fixed facing after revival.
        if (this.gameObject.name == "Victim_Talking_1") {
            transform.eulerAngles = new Vector3(0, 90, 0);

        }
        if (this.gameObject.name == "Victim_Talking_2") {
            transform.eulerAngles = new Vector3(0, -90, 0);

        }
    }
}
