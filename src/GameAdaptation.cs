/*
 * Keeps the camera's visible width at least 10.8 world units. On screens with a 2.16
 * height-to-width ratio, it moves the listed UI transforms down by 1.7% of the screen height. It
 * also stops the screen from sleeping.
 */
using UnityEngine;

public class GameAdaptation : MonoBehaviour
{
    public Transform[] uis;
    private float devWidth = 10.8f;
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Example: orthographicSize 5 gives 9.6, and at aspect 0.5 the width is 9.6. That is below
        // 10.8, so size becomes 10.8 and orthographicSize becomes 5.625.
        float size = GetComponent<Camera>().orthographicSize * 1.92f;
        float aspecRat = Screen.width * 1f / Screen.height;
        float width = size * 2 * aspecRat;
        if(width < devWidth)
        {
            size = devWidth / (2 * aspecRat);
            GetComponent<Camera>().orthographicSize = size / 1.92f;
        }
        if (Mathf.Abs(Screen.height * 1f / Screen.width - 2.16f) < 0.01f)
        {
            for (int i = 0; i < uis.Length; i++)
            {
                uis[i].localPosition -= new Vector3(0, Screen.height * 0.017f, 0);
            }
        }
    }

     
}
