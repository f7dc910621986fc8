/*
 * Blinks the attached Image while enabled: every 0.9 real seconds it fades out and back in, 0.45 s
 * each, ignoring timeScale so pauses don't stop it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUfo : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(HideShow());
    }

    IEnumerator HideShow()
    {
        Image img = GetComponent<Image>();

        while (true)
        {
            img.DOFade(0, 0.45f).OnComplete(() =>
                {
                    img.DOFade(1, 0.45f).SetUpdate(true);
                }).SetUpdate(true);
            yield return new WaitForSecondsRealtime(0.9f);
        }
    }


}
