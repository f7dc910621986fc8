/*
 * Plays a two-stage fly-through on enable: move starts at initPos and glides to pos1 over 1 s. It
 * then eases to pos2 over 0.8 s while this Image fades out and a second sound plays 0.3 s later.
 * At the end, the object named 5XAmia calls BrickGenerate.OpenBrick5X, and any copy deactivates
 * itself. All tweens use unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FiveAnima : MonoBehaviour
{
    public Transform move;
    public Transform pos1;
    public Transform pos2;

    public Transform initPos;

    private void OnEnable()
    {
        AudioManager.Instance.PlayAudio("speedUpAudio");
        move.position = initPos.position;
        move.DOMove(pos1.position, 1f).OnComplete(delegate{
            transform.GetComponent<Image>().DOFade(0, 0.8f).SetDelay(0.4f).OnComplete(delegate {
                // The colour returns to white after the fade, so the next enable starts visible.
                transform.GetComponent<Image>().color = Color.white;
            }).SetUpdate(true);
            StartCoroutine(PlayAudio());
            move.DOMove(pos2.position, 0.8f).SetEase(Ease.InBack).OnComplete(delegate {
                if (transform.name == "5XAmia")
                {
                    BrickGenerate.Instance.OpenBrick5X();
                }
                gameObject.SetActive(false);
            }).SetUpdate(true);
        }).SetUpdate(true);
    }
    IEnumerator PlayAudio()
    {
        yield return new WaitForSecondsRealtime(0.3f);
        AudioManager.Instance.PlayAudio("speedUpAudio2");
    }
}
