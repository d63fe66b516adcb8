/*
 * On every enable, hides delayOnObject, then shows it again after delayTime seconds.
 */
using UnityEngine;
using System.Collections;

public class DelayOn : MonoBehaviour {

    public float delayTime;
    WaitForSeconds onDelay;
    public GameObject delayOnObject;

    void Awake()
    {
        // The wait is built only once here, so later changes to delayTime have no effect.
        onDelay = new WaitForSeconds(delayTime);
    }

    void OnEnable()
    {
        StartCoroutine("DelayOnCoroutine");
    }
    IEnumerator DelayOnCoroutine()
    {
        delayOnObject.SetActive(false);
        yield return onDelay;
        delayOnObject.SetActive(true);
    }
}
