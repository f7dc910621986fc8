/*
 * Flashes two UI images as a red alarm. StartAlarm runs a looping coroutine that fades both images
 * in and out every second. StopAlarm ends the loop and fades both images out in 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Alarm_Challenge : MonoBehaviour
{
    public Image alarm;
    public Image line;

    private Color alarmColor;
    private Color lineColor;
    private Color hideAlarm;
    private Color hideLine;
    void Start()
    {
        alarmColor =new Color(106f/255f,20f/255f,20f/255f,103f/255f);
        lineColor = new Color(197f/255f,27f/255f,27f/255f,1);
        hideAlarm = new Color(106f/255f,20f/255f,20f/255f,0);
        hideLine = new Color(197f/255f,27f/255f,27f/255f,0);
    }

    IEnumerator AlarmIe()
    {
        while(true)
        {
            line.DOColor(lineColor, 0.5f);
            alarm.DOColor(alarmColor, 0.5f).OnComplete(() =>
            {
                line.DOColor(hideAlarm, 0.5f);
                alarm.DOColor(hideLine, 0.5f);
            });
            // The one-second wait covers the 0.5 s fade-in plus the 0.5 s fade-out started in
            // OnComplete, so cycles do not overlap.
            yield return new WaitForSeconds(1);
        }
    }

    bool isAlarm = false;
    public void StartAlarm()
    {
        // The isAlarm flag stops a repeated StartAlarm from starting a second loop.
        if(!isAlarm)
        {
            // The coroutine is started by its string name so that StopCoroutine with the same
            // string can stop it.
            StartCoroutine("AlarmIe");
            isAlarm = true;
        }

    }

    public void StopAlarm()
    {
        isAlarm = false;
        StopCoroutine("AlarmIe");
        line.DOColor(hideAlarm, 0.2f);
        alarm.DOColor(hideLine, 0.2f);
    }
}
