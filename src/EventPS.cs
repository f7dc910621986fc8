/*
 * Makes the object pulse forever by punching its scale by 0.1 on each axis.
 */
using DG.Tweening;
using UnityEngine;

public class EventPS : MonoBehaviour
{
    void Start()
    {
        transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 3, 1).SetLoops(-1, LoopType.Yoyo);
    }
}
