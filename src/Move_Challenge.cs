/*
 * Moves the brick transform down by speed units every half second with linear DOTween moves, in an
 * endless loop that starts again each time the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Move_Challenge : MonoBehaviour
{
    public Transform brick;
    public float speed = 1;
    void OnEnable()
    {
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        float time =0.5f;
        while (true)
        {
            brick.DOMove(brick.position + new Vector3(0, -speed, 0), time).SetEase(Ease.Linear);
            yield return new WaitForSeconds(time);
        }
    }
}
