/*
 * Starts the shared alarm and counts each entry whenever a collider tagged "Brick" enters this 2D
 * trigger.
 */
using UnityEngine;

public class AlarmTrigger : MonoBehaviour
{
    private int brickNumber = 0;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Brick")
        {
            Alarm.Instance.StartAlarm();
            brickNumber++;
        }
    }
}
