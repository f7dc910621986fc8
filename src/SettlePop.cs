/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettlePop : MonoBehaviour
{
   
}
