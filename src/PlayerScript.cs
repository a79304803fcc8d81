/*
 * Player controller. Each frame it turns joystick input into a turn toward the stick direction
 * relative to the camera, plus a forward velocity. It also handles melee attacks aimed at the
 * nearest object with the hunted tag, weapon pickup and drop, hits from enemy limbs, and death by
 * enemy, car or water. Clips are chosen from audioList by index: 0–1 steps, 2–3 running, 4 swing,
 * 5 kill, 6 death.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class PlayerScript : MonoBehaviour {

    Rigidbody cachedRigidbody;
    Transform cachedTransform;

    bool isEmbarrassed;
    bool typeAttack;
    
    /// <summary>
    /// Tag of the objects this player hunts; MainMenuScript sets it to "Victim" or "Titan" when a
    /// mode starts.
    /// </summary>
    public string tagString;

    FancyCamera fancyCamera;
    public GameObject Fcamera;
    public Joystick joystickScript;


    float walkSpeed;
    public float Speed;
    public float rotationSpeed;
    public float currentSpeed;

    public int kills;

    public UILabel[] killLabel;

    public GameObject hand;
    public GameObject weapon;
    public Animator anim;
    public GameObject closest;
    AudioSource myAudio;
    public AudioClip[] audioList;
    public GameObject[] elements;
    public UIProgressBar healthBar;

	void Start () {
        cachedRigidbody = GetComponent<Rigidbody> ();
        cachedTransform = transform;
        anim = GetComponent<Animator>();
        fancyCamera = Fcamera.GetComponent<FancyCamera>();
        myAudio = GetComponent<AudioSource>();
    }

    void Update()
    {
        Moving();
    }

    

    public void Moving()
    {
               
        Vector2 direction = joystickScript.GetDirection();
        currentSpeed = direction.magnitude;

        // Signed angle of the drag from screen-up, positive to the right. GetDirection points
        // opposite the drag, so an upward drag gives 0 and a rightward drag, (-1, 0), gives +90.
        float theta = Mathf.Sign(Vector2.Dot(direction, -Vector2.right)) * Vector2.Angle(direction, -Vector2.up);

        Vector2 vector2FCameraF = new Vector2(fancyCamera.transform.forward.x, fancyCamera.transform.forward.z);
        Vector2 vector2FCameraR = new Vector2(fancyCamera.transform.right.x, fancyCamera.transform.right.z);
        Vector2 vector2Forward = new Vector2(transform.forward.x, transform.forward.z);
        // Signed yaw from the camera's flat forward to the player's, positive when the player
        // faces left of the camera; facing exactly camera-left gives +90.
        float facingAngle = Mathf.Sign(Vector2.Dot(vector2Forward, -vector2FCameraR)) * Vector2.Angle(vector2Forward, vector2FCameraF);

        float angle = (direction != Vector2.zero)? facingAngle + theta : 0;
        // Wraps the needed turn into -180..180 so the player turns the short way: facing +170 with
        // theta +30 gives 200, which wraps to -160.
        if (angle < -180f) {
            angle = 360f + angle;
        } else if (angle > 180f) {
            angle -= 360f;
        }

        currentSpeed *= isEmbarrassed ? walkSpeed : 1f;
        // The turn per frame is proportional to the remaining angle, so turning slows as the
        // player lines up; with no input the angle is 0 and nothing turns.
        transform.rotation *= Quaternion.Euler(angle * rotationSpeed * Time.deltaTime * Vector3.up);
        // Horizontal velocity follows the facing, while the current vertical velocity is kept so
        // gravity still applies.
        cachedRigidbody.velocity = (cachedTransform.forward * currentSpeed * Speed) + new Vector3(0, cachedRigidbody.velocity.y, 0);

        anim.SetFloat("Speed", currentSpeed);
    }

    public void Attack()
    {
        if (weapon != null)
        {
            FindClosestEnemy();
            // With no target the distance is infinite, so the player only snaps to face a target
            // within 5 units, and only around the vertical axis.
            float distance = closest != null ? Vector3.Distance(closest.transform.position, transform.position) : Mathf.Infinity;
            if (distance <= 5f)
            {
                Vector3 targetPosition = new Vector3(closest.transform.position.x, this.gameObject.transform.position.y, closest.transform.position.z);
                this.gameObject.transform.LookAt(targetPosition);
            }
            typeAttack = !typeAttack;
            if (typeAttack == false)
            {
                anim.SetTrigger("Attack Left");
            }
            else
            {
                anim.SetTrigger("Attack Right");
            }
        }
    }

    public void DeActivateKatan()
    {
        weapon.GetComponent<SphereCollider>().enabled = false;
    }

    /// <summary>
    /// Plays the swing clip and arms the weapon's hit sphere. DeActivateKatan disarms it, and a
    /// titan's trigger disarms it on contact, so one swing counts once.
    /// </summary>
    public void AttackSound()
    {
        myAudio.PlayOneShot(audioList[4]);
        weapon.GetComponent<SphereCollider>().enabled = true;
    }

    public void Counter()
    {
        kills = kills + 1;
        killLabel[0].text = "POINTS:" + kills.ToString();
        StartCoroutine("PlaySound");
    }

    public GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag(tagString);
        closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Squared distances keep the same order as real ones, so the nearest object is found
            // without square roots; with no tagged objects, closest stays null.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }

    public void Step()
    {
        // The integer Random.Range excludes its upper bound, so this picks clip 0 or 1 and Run
        // picks 2 or 3.
        int steps = UnityEngine.Random.Range(0,2);
        myAudio.PlayOneShot(audioList[steps]);
    }

    public void Run()
    {
        int run = UnityEngine.Random.Range(2, 4);
        myAudio.PlayOneShot(audioList[run]);
    }

    public void UnMuteSound()
    {
        AudioListener.pause = !AudioListener.pause;
    }

    void OnTriggerEnter(Collider other)
    {
        // Enemy limb colliders are recognised by object name. Each hit takes 0.2, so five hits
        // empty a full bar, and the limb's collider is switched off so one contact counts once.
        if(other.gameObject.name == "RightToes" || other.gameObject.name == "RightHanditem_Null")
        {
            healthBar.gameObject.SetActive(true);
            // The slow refill starts only when the hit lands on a full bar; until the bar is full
            // again that refill runs, so a later hit starts no second one.
            bool refill = healthBar.value >= 1f;
            healthBar.value = healthBar.value - 0.2f;
            if(refill)
            {
                StartCoroutine("DisableBar");
            }
            other.GetComponent<SphereCollider>().enabled = false;        
            
            if (healthBar.value <= 0)
            {
                anim.SetInteger("Death", 1);
                killLabel[1].text = "You died";
                Death();                
            }
        }

        if (other.gameObject.tag == "Car")
        {            
            anim.SetInteger("Death", 1);
            killLabel[1].text = "You died";
            Death();
        }

        if (other.gameObject.name == "Water")
        {
            anim.SetInteger("Death", 2);
            killLabel[1].text = "drowned";
            Death();
        }

        if (other.gameObject.tag == "PickUp")
        {
            if (weapon != null)
            {
                // Lets the held weapon fall free with its box collider back on and its outline
                // restored, the same steps DropWeapon takes.
                weapon.transform.parent = null;
                weapon.GetComponent<BoxCollider>().enabled = true;
                weapon.GetComponent<Rigidbody>().isKinematic = false;
                weapon.GetComponent<WeaponScript>().ActivateWeapon();
                weapon.gameObject.transform.GetChild(0).GetComponent<Renderer>().material.SetFloat("_Outline", 0.01f);
            }
            
            other.gameObject.transform.GetChild(0).GetComponent<Renderer>().material.SetFloat("_Outline", 0);
            other.GetComponent<Rigidbody>().isKinematic = true;
            other.GetComponent<SphereCollider>().enabled = false;
            other.GetComponent<BoxCollider>().enabled = false;
            other.transform.parent = hand.transform;
            other.transform.localPosition = new Vector3(0, 0, 0);
            other.transform.localRotation = Quaternion.identity;

            weapon = other.gameObject;
            // Retagged so it no longer counts as a pickup and a titan's trigger recognises it as a
            // weapon.
            weapon.gameObject.tag = "Weapon";
        }
    }

    public void Death()
    {
        healthBar.gameObject.SetActive(false);
        myAudio.PlayOneShot(audioList[6]);
        // Clears any queued swing so no attack plays over the death animation. Zero Speed and
        // rotationSpeed leave Moving with only vertical velocity.
        anim.ResetTrigger("Attack Left");
        anim.ResetTrigger("Attack Right");
        elements[1].SetActive(false);
        Speed = 0f;
        rotationSpeed = 0f;
        StartCoroutine("ScaleTime");        
    }

    public void DropWeapon()
    {
        if (weapon != null)
        {
            weapon.transform.parent = null;
            weapon.GetComponent<BoxCollider>().enabled = true;
            weapon.GetComponent<Rigidbody>().isKinematic = false;
            weapon.GetComponent<WeaponScript>().ActivateWeapon();
            weapon.gameObject.transform.GetChild(0).GetComponent<Renderer>().material.SetFloat("_Outline", 0.01f);
            weapon = null;
        }
    }

    IEnumerator PlaySound()
    {
        yield return new WaitForSeconds(1);
        myAudio.PlayOneShot(audioList[5]);
    }

    IEnumerator DisableBar()
    {
       
        while (healthBar.value < 1)
        {
            // Refills one fiftieth of the bar per second of scaled time, so recovering from 0.8 to
            // full takes about ten seconds.
            healthBar.value += Time.deltaTime / 50;
            yield return null;
        }
        healthBar.gameObject.SetActive(false);
    }

    IEnumerator ScaleTime()
    {
        // Three seconds after death, shows elements[0] and freezes time until MainMenuScript.Start
        // restores it on reload.
        yield return new WaitForSeconds(3);
        elements[0].SetActive(true);
        Time.timeScale = 0;

        
    }
}
