/*
 * Wobbles this object while it is enabled: every two seconds it punches its z rotation by 40
 * degrees for one second, then plays a second punch once that ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChallengeTip : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {

        while (true)
        {
            transform.DOPunchRotation(new Vector3(0,0,40), 1, 4).SetEase(Ease.Linear).OnComplete(()=> {
                transform.DOPunchRotation(new Vector3(0, 0, 40), 1, 4).SetEase(Ease.Linear).From();
            });
            yield return new WaitForSeconds(2);
        }
    }
}
