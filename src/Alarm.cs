/*
 * Pulses two UI images red as a warning. StartAlarm launches a looping coroutine that each second
 * fades both images in over half a second and back out over the next half. StopAlarm ends the loop
 * and fades them out in 0.2 s. A static Instance set in Awake gives other scripts access. The
 * colors are built in Start, so a call before Start tweens toward default colors.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Alarm : MonoBehaviour
{
    /// <summary>
    /// Guards StartAlarm so a second call while the alarm runs does not start a parallel loop.
    /// </summary>
    bool isAlarm = false;
    public Image alarm;
    public Image line;
    Color alarmColor;
    Color lineColor;
    Color hideAlarm;
    Color hideLine;

    private static Alarm instance;
    public static Alarm Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        alarmColor = new Color(106f / 255f, 20f / 255f, 20f / 255f, 103f / 255f);
        lineColor = new Color(197f / 255f, 27f / 255f, 27f / 255f, 1);
        hideAlarm = new Color(106f / 255f, 20f / 255f, 20f / 255f, 0);
        hideLine = new Color(197f / 255f, 27f / 255f, 27f / 255f, 0);
    }
    /// <summary>
    /// Each pass queues the fade-out in the fade-in's OnComplete, so one full cycle fills the
    /// one-second wait.
    /// </summary>
    IEnumerator AlarmIe()
    {
        while (true)
        {
            line.DOColor(lineColor, 0.5f);
            alarm.DOColor(alarmColor, 0.5f).OnComplete(() =>
            {
                line.DOColor(hideLine, 0.5f);
                alarm.DOColor(hideAlarm, 0.5f);
            });
            yield return new WaitForSeconds(1);
        }
    }

    public void StartAlarm()
    {
        if(!isAlarm)
        {
            StartCoroutine("AlarmIe");
            isAlarm = true;
        }
    }

    public void StopAlarm()
    {
        isAlarm = false;
        StopCoroutine("AlarmIe");
        line.DOColor(hideLine, 0.2f);
        alarm.DOColor(hideAlarm, 0.2f);
    }
}
