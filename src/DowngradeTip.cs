/*
 * Loops a hint animation from Start for as long as the object lives: each 0.8-second cycle slides
 * the object toward end and fades its Image to 0.3 alpha. It then snaps the object back to start
 * and restores white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class DowngradeTip : MonoBehaviour
{
    public Transform start;
    public Transform end;
     // Use this for initialization
    void Start () {
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        for(; ;)
        {
            // SetUpdate(true) runs these tweens on unscaled time, matching the realtime wait, so
            // the loop keeps going while time is paused.
            transform.DOLocalMove(end.localPosition, 0.8f).OnComplete(() =>
            {
                transform.localPosition = start.localPosition;
            }).SetUpdate(true);
            
            transform.GetComponent<Image>().DOFade(0.3f,0.8f).OnComplete(() =>
            {
                transform.GetComponent<Image>().color = Color.white;
            }).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.8f);
        
        }
    }
}
