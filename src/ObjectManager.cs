/*
 * Exposes two animation GameObjects through a static instance that is set in Awake.
 */
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    private static ObjectManager instance;
    public static ObjectManager Instance { get { return instance; } }

    public GameObject fiveAnima;
    public GameObject speedAnima;

    void Awake()
    {
        instance = this;
    }


   
}
