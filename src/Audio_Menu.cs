/*
 * Keeps a toggle button in step with the audioSwitch setting: 1, the default, shows the open
 * sprite and 0 shows the close sprite, and each tap flips the value and saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Audio_Menu : MonoBehaviour
{
    public Sprite open;
    public Sprite close;
    int state = 1;
    private void OnEnable()
    {
        state = PlayerPrefs.GetInt("audioSwitch", 1);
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
        PlayerPrefs.SetInt("audioSwitch", state);
    }
}
