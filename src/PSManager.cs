/*
 * Gives global access to three GameObject references through a static Instance set in Awake.
 */
using UnityEngine;

public class PSManager : MonoBehaviour
{
    private static PSManager instance;
    public static PSManager Instance
    {
        get { return instance; }
    }
    public GameObject DestroyPS;
    public GameObject LevelUp;
    public GameObject LevelPass;
    
    void Awake()
    {
        instance = this;
    }
}
