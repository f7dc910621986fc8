/*
 * Deactivates its own GameObject 1.5 seconds of unscaled time after each enable, so the tip shows
 * only briefly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FullTip : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(HideSelf());
    }

    IEnumerator HideSelf()
   {
       yield return new WaitForSecondsRealtime(1.5f);
       gameObject.SetActive(false);
   }
}
