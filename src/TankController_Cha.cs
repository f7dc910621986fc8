/*
 * Turns this object's up vector toward the pointer every frame while Challenge targeting_self is
 * set. On start, it lowers the object by 1.3 units on screens whose height-to-width ratio is
 * within 0.01 of 2.16.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankController_Cha : MonoBehaviour
{
    Transform[] bricks;
    void Start()
    {
        StartCoroutine("StartRotateSlef");
        if (Mathf.Abs((float)Screen.height / Screen.width - 2.16f) < 0.01f)
        {
            transform.position -= new Vector3(0, 1.3f, 0);
        }
    }

    IEnumerator StartRotateSlef()     //开始自转
    {
        while (true)
        {
            if (Challenge.Instance.targeting_self)
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 targetPos = new Vector3(mousePos.x, mousePos.y + 0.2f, 90);
                Vector3 targetDirction = targetPos - transform.position;
                // Lerping by deltaTime covers only a small fraction of the gap each frame, so the
                // turn eases toward the pointer and trails behind it.
                transform.up = Vector3.Lerp(transform.up, targetDirction, Time.deltaTime);
            }
            yield return null;
        }
    }
 
}
