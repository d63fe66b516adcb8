/*
 * Deactivates its own GameObject _leftTime seconds after each enable.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour {

    public float _leftTime;
    
    WaitForSeconds falseDelay;

    void Awake()
    {
        // _leftTime is read only here, so later changes do not apply.
        falseDelay = new WaitForSeconds(_leftTime);
    }


    void OnEnable()
    {
        StopCoroutine("Disable");
        StartCoroutine("Disable");
    }

    IEnumerator Disable()
    {
        yield return falseDelay;
        gameObject.SetActive(false);
    }
    
}
