/*
 * Holds the most recently awakened ObjManager_cha as the static Instance.
 */
using UnityEngine;

public class ObjManager_cha : MonoBehaviour
{
    private static ObjManager_cha instance;
    public static ObjManager_cha Instance { get => instance; }
    private void Awake()
    {
        instance = this;
    }
}
