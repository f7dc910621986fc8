/*
 * Starts the shared alarm and counts each collider tagged Brick that enters this trigger.
 */
using UnityEngine;

public class AlarmTrigger_Challenge : MonoBehaviour
{
    private int brickNumber = 0;
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Brick")
        {
            Alarm.Instance.StartAlarm();
            this.brickNumber++;
        }
    }
}
