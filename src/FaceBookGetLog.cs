/*
 * Singleton whose LogUnlockFort only writes "UnlockFort" plus the level to the Unity console.
 */
using UnityEngine;

public class FaceBookGetLog : MonoBehaviour
{
    private static FaceBookGetLog instance;

    public static FaceBookGetLog Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    public void LogUnlockFort(int level)
    {
        Debug.Log("UnlockFort" + level);
    }




}
