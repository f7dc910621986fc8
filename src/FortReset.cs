/*
 * Holds a TankMerge reference on a component that receives Unity mouse-up events.
 */
using UnityEngine;

public class FortReset : MonoBehaviour
{
    public TankMerge tankMerge;
    void OnMouseUp()
    {
    }
}
