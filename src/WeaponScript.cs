using UnityEngine;

public class WeaponScript : MonoBehaviour {

    /// <summary>
    /// Makes a dropped weapon a pickup again. The delay lets the player who dropped it, still
    /// standing in its trigger, walk off before the trigger is back on.
    /// </summary>
    public void ActivateWeapon () {
        StartCoroutine(Actions.DelayCall(() => {
            gameObject.tag = "PickUp";
            GetComponent<SphereCollider>().enabled = true;
        }, 1f));
    }
}
