/*
 * Debug buttons read a number typed into the child InputField and use it to grant stars, grant
 * gold or set the league; text that isn't a number makes Parse throw.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cheat : MonoBehaviour
{
    public void GetStar()
    {
        int s = int.Parse(GetComponentInChildren<InputField>().text);
        Diamond.Instance.GetDiamond(s);
    }

    public void ChooseLevel()
    {
        int s = int.Parse(GetComponentInChildren<InputField>().text);
        League.Instance.SetLeague(s);
    }

    public void GetGold()
    {
        float s = float.Parse(GetComponentInChildren<InputField>().text);
        Gold.Instance.GetGold(s);
    }
}
