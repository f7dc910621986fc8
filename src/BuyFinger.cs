/*
 * Loops a pointer image from the start marker to the end marker every 0.8 s while fading it to 0.3
 * alpha, then snaps it back at full opacity. ReMove restarts the loop and can first move the start
 * marker to a given world position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BuyFinger : MonoBehaviour
{
    public Transform start;
    public Transform end;

    public   void ReMove(Vector3 tank,bool hasTank)
    {
        if (hasTank)
        {
            start.position = tank;
            transform.localPosition = start.localPosition;
        }
        // Stopping the old coroutine and killing its tweens first leaves exactly one loop running.
        StopCoroutine("Move");
        transform.DOKill();
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        while (true)
        {
            transform.DOLocalMove(end.localPosition,0.8f).OnComplete(() =>
            {
                transform.localPosition = start.localPosition;
            });
            transform.GetComponent<Image>().DOFade(0.3f, 0.8f).OnComplete(() =>
            {
                transform.GetComponent<Image>().color = Color.white;
            });
            yield return new WaitForSeconds(0.8f);
        }
    }
}
