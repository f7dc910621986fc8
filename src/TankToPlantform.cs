/*
 * Declares a MonoBehaviour whose Start and Update do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class TankToPlantform : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
