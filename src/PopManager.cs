/*
 * Exposes the MergePop and TrashcanPop references through a static Instance assigned in Awake.
 */
using UnityEngine;

public class PopManager : MonoBehaviour
{
    private static PopManager instance;
    public static PopManager Instance
    {
        get { return instance; }
    }
    
    public GameObject MergePop;
    public GameObject TrashcanPop;

    void Awake()
    {
        instance = this;
    }
}
