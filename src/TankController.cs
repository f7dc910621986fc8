/*
 * Turns a turret toward its targets. While the player aims, turrets in slots above 9 with goState
 * 0 turn each frame toward a point 0.2 above the pointer. Otherwise AimNearestBrick starts a
 * coroutine that turns toward the nearest Brick until it points that way. Plantform.targeting_self
 * switches between the two modes, and StopAimNearestBrick cancels the brick rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankController : MonoBehaviour
{
    Transform[] bricks;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("StartRotateSlef");
    }

    Transform GetNearestBrick()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Brick");
        if (gos.Length == 0)
        {
            // With no bricks, the turret's own transform is returned as the target.
            return transform;
        }
        bricks = new Transform[gos.Length];
        for (int i = 0; i < gos.Length; i++)
        {
            bricks[i] = gos[i].transform;
        }

        float nowDistance = 0;
        float nearestDistance = 0;
        Transform curTarget = bricks[0];
        for (int i = 0; i < bricks.Length; i++)
        {
            nowDistance = Vector2.Distance(bricks[i].position, transform.position);
            // The first brick seeds the nearest distance; later ones replace it only when strictly
            // closer, so ties keep the earlier brick.
            if (i == 0)
            {
                nearestDistance = nowDistance;
                curTarget = bricks[0];
            }
            if (nowDistance < nearestDistance)
            {
                nearestDistance = nowDistance;
                curTarget = bricks[i];
            }
        }
        return curTarget;
    }


    void RotateToBrick()
    {
        Transform target = GetNearestBrick();
        Vector3 targetPos = new Vector3(target.position.x, target.position.y, 89.3f);
        Vector3 targetDirction = targetPos - transform.position;
        // Started by name, so StopAimNearestBrick can stop it by name.
        StartCoroutine("StartRotate", targetDirction);
    }

    IEnumerator StartRotate(Vector3 targetDirction)
    {
        while (true)
        {
            // While the player aims, this rotation is held without ending and continues once
            // aiming stops.
            if (!Plantform.Instance.targeting_self)
            {
                transform.up = Vector3.Lerp(transform.up, targetDirction, Time.deltaTime);
                // Ends once the up vector is within 0.01 of the target direction, with both
                // normalized.
                if (Vector3.Distance(transform.up.normalized, targetDirction.normalized) < 0.01f)
                {
                    yield break;
                }
            }
            yield return null;
        }
    }

    IEnumerator StartRotateSlef()
    {
        while (true)
        {
            if (Plantform.Instance.targeting_self)
            {
                int plantformIndex = GetComponent<TankMerge>().plantformIndex;
                if (plantformIndex > 9 && Plantform.Instance.goState[plantformIndex] == 0)
                {
                    Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // The 0.2 offset matches where TargetingSelf places the aim marker.
                    Vector3 targetPos = new Vector3(mousePos.x, mousePos.y + 0.2f, 89.3f);
                    Vector3 targetDirction = targetPos - transform.position;
                    transform.up = Vector3.Lerp(transform.up, targetDirction, Time.deltaTime*2);
                }
            }
            yield return null;
        }

    }

    public void AimNearestBrick()
    {
        int plantformIndex = GetComponent<TankMerge>().plantformIndex;
        // Turrets in slots 0 to 9 never auto-aim.
        if (plantformIndex <= 9)
        {
            return;
        }
        if (Plantform.Instance.goState[plantformIndex] != 0)
        {
            return;
        }
        RotateToBrick();
    }
    public void StopAimNearestBrick()
    {
        StopCoroutine("StartRotate");
    }
}
