using UnityEngine;
using UnityEngine.UI;

public class TapticUI : MonoBehaviour
{

    private void OnEnable()
    {
        gameObject.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(OnButtonClick);
    }

    public void OnButtonClick()
    {
        // Vibration is on unless the "Taptic" switch (Taptic_Menu) holds something other than 1.
        if (PlayerPrefs.GetInt("Taptic", 1) == 1)
        {
            MultiHaptic.HapticLight();
        }
    }
}
