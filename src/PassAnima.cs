/*
 * Plays a transition each time the object is enabled. Every object tagged "fort" fades to clear
 * over 0.8 s and back to its color. The two black bars slide by a third and two thirds of the
 * screen height and return, and an image flashes to black and back. Each bar and image leg takes
 * half a second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PassAnima : MonoBehaviour
{
    public Transform blackUp;
    public Transform blackDown;
    public Image image;

    public GameObject[] forts;

    void OnEnable()
    {
        forts = GameObject.FindGameObjectsWithTag("fort");
        for (int i = 0; i < forts.Length; i++)
        {
            SpriteRenderer sr = forts[i].GetComponent<SpriteRenderer>();
            Color color = sr.color;
            // The color is captured per iteration, so each renderer returns to its own tint.
            sr.DOColor(Color.clear, 0.8f).OnComplete(() => { sr.DOColor(color, 0.2f); });
        }
        float upPos = blackUp.localPosition.y;
        float downPos = blackDown.localPosition.y;
        blackUp.DOLocalMoveY(blackUp.localPosition.y - Screen.height * 1f / 3f, 0.5f).OnComplete(() =>
        {
            blackUp.DOLocalMoveY(upPos, 0.5f);
        });
        blackDown.DOLocalMoveY(blackDown.localPosition.y + Screen.height * 2f / 3f, 0.5f).OnComplete(() =>
        {
            blackDown.DOLocalMoveY(downPos, 0.5f);
        });
        image.DOColor(Color.black, 0.5f).OnComplete(() =>
        {
            image.DOColor(Color.clear, 0.5f);
        });
    }
}
