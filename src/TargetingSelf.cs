/*
 * Handles press-and-hold aiming. A press spawns an aim marker that follows the pointer and sets
 * targeting_self on Plantform and Challenge when they exist. A release clears those flags, calls
 * Progress.RotateFort and destroys the marker. CheckAim polls every 0.1 s and ends aiming, as if
 * the pointer were lifted, once the pointer's height leaves the band between down and up. aimTemp
 * holds the live marker and keeps a second press from starting another aim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TargetingSelf : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject aim;
    public Transform down;
    public Transform up;

    GameObject aimTemp = null;

    // Use this for initialization
    void Start()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A marker that still exists means an aim is already in progress.
        if (aimTemp)
            return;

        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 pos = new Vector3(mousePos.x, mousePos.y + 0.2f, 90);
        if (Plantform.Instance)
        {
            Plantform.Instance.targeting_self = true;
        }
        if (Challenge.Instance)
        {
            Challenge.Instance.targeting_self = true;
        }

        aimTemp = Instantiate(aim, pos, Quaternion.identity);
        StartCoroutine("AimFollow");
        // Both coroutines are started by name, so they can be stopped by name.
        StartCoroutine("CheckAim");
    }
    IEnumerator AimFollow()
    {
        var trans = aimTemp.transform;
        while (true)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 targetPos = new Vector3(mousePos.x, mousePos.y + 0.2f, 90);
            trans.position = targetPos;
            yield return null;
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!aimTemp)
            return;
        if (Plantform.Instance)
        {
            Plantform.Instance.targeting_self = false;
        }
        if (Progress.Instance)
        {
            Progress.Instance.RotateFort();
        }
        if (Challenge.Instance)
        {
            Challenge.Instance.targeting_self = false;
        }
        // CheckAim is not stopped here; it ends on its next poll once the flags are clear.
        StopCoroutine("AimFollow");
        Destroy(aimTemp);
    }
    /// <summary>
    /// Same steps as the handler without event data, so CheckAim can end the aim itself.
    /// </summary>
    public void OnPointerUp()
    {
        if (!aimTemp)
            return;
        if (Plantform.Instance)
        {
            Plantform.Instance.targeting_self = false;
        }
        if (Progress.Instance)
        {
            Progress.Instance.RotateFort();
        }
        if (Challenge.Instance)
        {
            Challenge.Instance.targeting_self = false;
        }
        StopCoroutine("AimFollow");
        Destroy(aimTemp);
    }

    IEnumerator CheckAim() {
        while (true)
        {
            // Plantform's flag is checked first; Challenge's flag is used only when Plantform's is
            // not set.
            if (Plantform.Instance && Plantform.Instance.targeting_self)
            {
                float mouseY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                float downY = down.position.y;
                float upY = up.position.y;
                // Example: with down at y -3 and up at y 2, dragging to y 2.5 ends the aim.
                if (mouseY < downY || mouseY > upY)
                {
                    OnPointerUp();
                }
            }
            else if (Challenge.Instance && Challenge.Instance.targeting_self)
            {
                float mouseY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                float downY = down.position.y;
                float upY = up.position.y;
                if (mouseY < downY || mouseY > upY)
                {
                    OnPointerUp();
                }
            }
            else
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
