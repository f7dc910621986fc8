/*
 * Shows and toggles the saved vibration setting. The "Taptic" value, 1 for on and 0 for off, picks
 * the open or close sprite on enable; the button flips it and saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Taptic_Menu : MonoBehaviour
{
    int state=1;
    public Sprite open, close;
    void OnEnable()
    {
        state = PlayerPrefs.GetInt("Taptic", 1);
        if (state == 1)
        {
            GetComponent<Image>().sprite = open;
        }
        else
        {
            GetComponent<Image>().sprite = close;
        }
    }
    public void OnTapticBtn()
    {
        if (state == 1)
        {
            state = 0;
            GetComponent<Image>().sprite = close;
        }

        else
        {
            state = 1;
            GetComponent<Image>().sprite = open;
        }
        PlayerPrefs.SetInt("Taptic", state);
    }
}
