/*
 * Component carrying one public float, atk, hidden from the Inspector.
 */
using UnityEngine;

public class BallAtk : MonoBehaviour
{
    [HideInInspector]
    public float atk;

}
