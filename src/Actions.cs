/*
 * Static coroutine helpers that a MonoBehaviour runs with StartCoroutine, to pulse animator
 * parameters or to delay a call; TouchCamera uses DelayCall to defer its setup.
 */
using System.Collections;
using UnityEngine;
using System;


public class Actions : MonoBehaviour {


    /// <summary>
    /// Sets the bool, waits for the next physics step, then clears it, so a transition reading it
    /// sees one short pulse.
    /// </summary>
    public static IEnumerator AnimateOnce(Animator anim, int animId) {
        anim.SetBool(animId, true);

        yield return new WaitForFixedUpdate();

        anim.SetBool(animId, false);
    }

    public static IEnumerator AnimateOnce(Animator anim, int animId, float delay) {
        yield return new WaitForSeconds(delay);

        anim.SetBool(animId, true);

        yield return new WaitForFixedUpdate();

        anim.SetBool(animId, false);
    }

    public static IEnumerator AnimateOnceFloat(Animator anim, int animId, float value) {
        anim.SetFloat(animId, value);

        yield return new WaitForEndOfFrame();
        
        anim.SetFloat(animId, 0);
    }

    public static IEnumerator SetBool(Animator anim, int animId, bool value, float delay) {
        yield return new WaitForSeconds(delay);
        anim.SetBool(animId, value);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the call never fires.
    /// </summary>
    public static IEnumerator DelayCall(Action action, float delay) {
        yield return new WaitForSeconds(delay);
        action();
    }

    public static IEnumerator DelayCall<T>(Action<T> action, T value, float delay) {
        yield return new WaitForSeconds(delay);
        action(value);
    }

}
