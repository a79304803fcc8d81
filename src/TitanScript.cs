/*
 * Enemy that walks a loop of waypoints with a NavMeshAgent, chases the player within 20 units and
 * attacks within 4, choosing its attack by whether it is wounded. Weapon hits drain its bar. At
 * zero it credits the player with a kill, then fifteen seconds later revives at full health at the
 * next waypoint.
 */
using UnityEngine;
using System.Collections;

public class TitanScript : MonoBehaviour {
    public GameObject[] waypoints;
    public int curWaypoint = 0;
    public int maxWaypoint;
    public float minWaypointDistance = 0.1f;
    private float nextTurnTime = 0;
    public float dist;
    public float curSpeed;
    private Vector3 previousPosition;
    Animator anim;
    public Transform Player;
    PlayerScript playerScript;
    UnityEngine.AI.NavMeshAgent agent;
    public bool wounded;
    public GameObject[] effects;
    public GameObject[] pointToEffect;
    public GameObject[] collidersObject;
    public UIProgressBar healthBar;
    AudioSource myAudio;
    public AudioClip[] audioList;

    void Start()
    {
        Player = GameObject.Find("Player").transform;
        playerScript = Player.GetComponent<PlayerScript>();

        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        maxWaypoint = waypoints.Length - 1;
        anim = GetComponent<Animator>();

        myAudio = GetComponent<AudioSource>();
    }

    void Update () {
        dist = Vector3.Distance(Player.position, transform.position);
        Vector3 curMove = transform.position - previousPosition;
        previousPosition = transform.position;

        // Speed is measured from the position change since the last frame rather than read from
        // the agent, and it drives the movement animation.
        curSpeed = curMove.magnitude / Time.deltaTime;
        anim.SetFloat("CurrentSpeed", curSpeed);
        // Below 0.1 the titan neither moves nor attacks, so a dead one stays idle until
        // Resuraction refills the bar.
        if(healthBar.value >= 0.1f)
        {
            if (dist < 20)
            {
                // The chase is skipped while Stump plays on layer 0 or Beat plays on layer 1, so
                // the titan holds still during an attack. At exactly 20 units neither chase nor
                // patrol runs.
                if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Stump"))
                {
                    if (!anim.GetCurrentAnimatorStateInfo(1).IsName("Beat"))
                    {
                        FolowPlayer();
                    }                
                }
            }

            if (dist > 20)
            {
                Patrolling();
            }
                      

            // The trigger is set again every frame within 4 units; FolowPlayer resets both
            // triggers whenever it runs.
            if (dist <= 4)
            {
                if (wounded == false)
                {
                    anim.SetTrigger("Stump");
                }
                if (wounded == true)
                {
                    anim.SetTrigger("Beat");
                } 
            }
        }

    }

    

    public void Patrolling()
    {
        agent.speed = 3f;
        // A chase leaves the agent halting 4 units short; patrol walks onto the waypoint.
        agent.stoppingDistance = 0;
        Vector3 pos = transform.position;
        pos.y = 0;

        Vector3 wayPointPos = waypoints[curWaypoint].transform.position;
        wayPointPos.y = 0;

        // Distances are compared on the ground plane only, so a waypoint's height does not prevent
        // arrival.
        if (Vector3.Distance (pos, wayPointPos) <= minWaypointDistance) {
            if (curWaypoint == maxWaypoint)
            {
                curWaypoint = 0;
               
            }
            else
            {
                curWaypoint++;
            }
        }

        agent.SetDestination(waypoints[curWaypoint].transform.position);
        
    }
    public void FolowPlayer()
    {
        anim.ResetTrigger("Stump");
        anim.ResetTrigger("Beat");
        agent.speed = 4f;
        agent.SetDestination(Player.position);
        // Matches the 4-unit attack range in Update, so the agent halts where attacks begin.
        agent.stoppingDistance = 4;              
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Weapon")
        {
            healthBar.gameObject.SetActive(true);
            // Disarms the weapon's hit sphere so one swing lands once; each hit takes 0.05, so
            // twenty hits empty a full bar.
            other.GetComponent<SphereCollider>().enabled = false;
            healthBar.value = healthBar.value - 0.05f;
            effects[1].transform.position = pointToEffect[1].transform.position;
            effects[1].SetActive(true);
            // From full, about six hits bring the bar into the 0.1..0.7 band and switch the titan
            // to wounded attacks.
            if (healthBar.value >= 0.1f && healthBar.value <= 0.7f)
            {
                wounded = true;
                anim.SetBool("Wounded", wounded);
            }
            if (healthBar.value == 0)
            {
                wounded = false;
                anim.SetBool("Wounded", wounded);
                anim.SetTrigger("Death");
                Death();
            }
        }
    }

    public void Death()
    {
        anim.ResetTrigger("Stump");
        anim.ResetTrigger("Beat");
        // Switches off the body collider for the dead period and adds one kill to the player's
        // counter.
        GetComponent<CapsuleCollider>().enabled = false;
        playerScript.Counter();
        healthBar.gameObject.SetActive(false);
        StartCoroutine("Resuraction");        
    }
    public void PlayEffect()
    {        
        effects[0].transform.position = pointToEffect[0].transform.position;
        effects[0].SetActive(true);
        myAudio.PlayOneShot(audioList[0]);
    }

    public void ActivateLegCollider()
    {
        collidersObject[0].GetComponent<SphereCollider>().enabled = true;
    }

    public void ActivateArmCollider()
    {
        collidersObject[1].GetComponent<SphereCollider>().enabled = true;
    }

    /// <summary>
    /// LookAt turns the whole transform, so it also pitches when the player stands at a different
    /// height.
    /// </summary>
    public void LoockAtPlayer()
    {
        transform.LookAt(Player);
    }

    IEnumerator Resuraction()
    {
        // Thirteen seconds dead, then the revive effect, then two more seconds before the titan
        // stands up.
        yield return new WaitForSeconds(13);
        effects[2].transform.position = pointToEffect[2].transform.position;
        effects[2].SetActive(true);
        yield return new WaitForSeconds(2);
        anim.SetTrigger("Alive");
        GetComponent<CapsuleCollider>().enabled = true;
        healthBar.value = 1f;
        // Revives at the next waypoint, wrapping after the last one; with four waypoints, 3
        // becomes 0 and 1 becomes 2.
        if (curWaypoint == maxWaypoint)
        {
            curWaypoint = 0;
        }
        else if(curWaypoint < maxWaypoint)
        {
            curWaypoint++;
        }
        
        // Warp moves the agent straight to the waypoint without walking a path.
        agent.Warp(waypoints[curWaypoint].transform.position);      
    }
}
