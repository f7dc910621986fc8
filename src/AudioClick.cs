/*
 * Plays the click sound whenever the attached Button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioClick : MonoBehaviour
{
    void OnEnable()
    {
        // Removing before adding keeps a single listener even when the object is enabled
        // repeatedly.
        GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }

    public void OnButtonClick()
    {
        AudioManager.Instance.PlayAudio("clickAudio");
    }
}
