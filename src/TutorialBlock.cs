/*
 * Each time the object is enabled, counts the Text label down from startCount to 0, one step every
 * 0.07 seconds, restarting any countdown already running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
#pragma warning disable 0414

public class TutorialBlock : MonoBehaviour {

    public int startCount;
    public Text count;
    private int countNum;

    private WaitForSeconds delay = new WaitForSeconds(0.07f);
    IEnumerator Count()
    {
        // The label is decremented before it is shown, so startCount 3 displays 2, 1, 0 and never
        // the start value itself.
        countNum = startCount;
        while (countNum > 0)
        {
            countNum--;
            count.text = countNum.ToString();
            yield return delay;
        }
    }

    void OnEnable()
    {
        StopCoroutine("Count");
        StartCoroutine("Count");
    }
}
