/*
 * Pulses this highlight's image while it is enabled. Every two real-time seconds, it fades alpha
 * to 0.5 over one second and back to 1 over the next, using unscaled time so it also runs while
 * the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TurntableBound : MonoBehaviour
{
    Image image;
    private void OnEnable()
    {
        image = GetComponent<Image>();
        // Tweens left from before a disable would overlap the new pulse.
        image.DOKill();
        StartCoroutine(FadeBound());
    }

    IEnumerator FadeBound()
    {
        while (true)
        {
            image.DOFade(0.5f, 1f).OnComplete(() => {
                image.DOFade(1f, 1f).SetUpdate(true);
            }).SetUpdate(true);

            yield return new WaitForSecondsRealtime(2f);
        }
    }
}
