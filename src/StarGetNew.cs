/*
 * Opens the star shop panel: slides it to local Y 0 in 0.3 s on unscaled time, shows the saved
 * star count and pauses the game by setting timeScale to 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarGetNew : MonoBehaviour
{

    public GameObject starShop;
    public Text starText;


    public Transform generateStarPos;

    public void OpenStarNew()
    {
        starShop.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(() =>
          {
              ShootShop.Instance.OnShopBackBtn();
              Time.timeScale = 0;
          });

        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();
        Time.timeScale = 0;
    }




}
