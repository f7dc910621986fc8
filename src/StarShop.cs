/*
 * Parks the panel at local Y 2436 on Start. OnBackBtn slides it back there in 0.3 s of unscaled
 * time and sets timeScale back to 1.
 */
using DG.Tweening;
using UnityEngine;

public class StarShop : MonoBehaviour
{
    void Start()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, 2436, transform.localPosition.z);
    }

    public void OnBackBtn()
    {
        transform.DOLocalMoveY(2436, 0.3f).SetUpdate(true);
        Time.timeScale = 1;
    }

    
}
