using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Alarm : MonoBehaviour
{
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
        // Each hidden colour differs from its visible pair only in alpha, so fades change only
        // transparency.
        alarmColor = new Color(0.41568627450980394f, 0.0784313725490196f, 0.0784313725490196f, 0.403921568627451f);
        lineColor = new Color(0.7725490196078432f, 0.10588235294117647f, 0.10588235294117647f, 1);
        hideAlarm = new Color(0.41568627450980394f, 0.0784313725490196f, 0.0784313725490196f, 0);
        hideLine = new Color(0.7725490196078432f, 0.10588235294117647f, 0.10588235294117647f, 0);
    }
    /// <summary>
    /// One pulse per second: a 0.5s fade in and a 0.5s fade out. Both the wait and the tweens use
    /// scaled time, so the alarm halts at timeScale 0.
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

    /// <summary>
    /// isAlarm prevents a second loop from starting. The coroutine is started by name so StopAlarm
    /// can stop it by the same name.
    /// </summary>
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
