/*
 * Blinks the attached UI text in and out three times whenever its object is enabled, then restores
 * the original colour and hides the object.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossTip : MonoBehaviour
{
    private void OnEnable()
    {
        // Started by name so OnDisable can stop it by the same name.
        StartCoroutine("Fade");
    }

    private void OnDisable()
    {
        StopCoroutine("Fade");
    }

    IEnumerator Fade()
    {
        Text text = GetComponent<Text>();
        Color color = text.color;
        for (int i = 0; i <= 2; i++)
        {
            text.DOColor(new Color(color.r, color.g, color.b, 1), 1).OnComplete(()=> {
                text.DOColor(new Color(color.r, color.g, color.b, 0), 1);
            });
            yield return new WaitForSeconds(2);
        }
        text.color = color;
        gameObject.SetActive(false);
    }
}
