using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FPS : MonoBehaviour
{
    // Use this for initialization
    void Start () {
        
        // Caps the frame rate at 60.
        Application.targetFrameRate = 60;
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }
}
