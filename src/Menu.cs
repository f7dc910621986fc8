/*
 * Toggles a side menu and opens or closes a settings popup. OnMenuBtn slides the menu 124 units
 * right of the x recorded in Start and fades a mask to 0.3. Pressed again, it slides the menu back
 * and hides the mask after fading it out. menuState tracks which way the next press goes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public GameObject settingPop;
    public Image mask;

    private void Start()
    {
        posX = transform.localPosition.x;
    }
    bool menuState = false;
    float posX =0;
    public void OnMenuBtn()
    {
        if(menuState)
        {
            transform.DOLocalMoveX(posX,0.2f);
            mask.DOFade(0,0.2f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
            });
            menuState = false;
        }
        else{
          transform.DOLocalMoveX(posX+124f,0.2f);
          mask.gameObject.SetActive(true);
            mask.DOFade(0.3f,0.2f);
            menuState = true;
        }
    }

    public void OpenSetting()
    {
        settingPop.SetActive(true);
        settingPop.transform.DOScale(0,0.2f).From().SetEase(Ease.OutBack);
    }

    public void CloseSetting()
    {
        settingPop.transform.DOScale(0,0.2f).SetEase(Ease.InBack).OnComplete(()=>
        {
            // Scale is reset to one after shrinking so that the next OpenSetting, which tweens
            // From 0, grows back to full size.
            settingPop.transform.localScale = Vector3.one;
            settingPop.SetActive(false);
        });
    }
}
