/*
 * Rains gold coins while the object is active. Each cycle spawns one to three coins 0.04 s apart,
 * then waits 0.2 s. Each coin starts at a random horizontal offset of up to 3 units, falls with an
 * InBack ease while spinning, and is destroyed after three seconds. CloseGoldDown stops spawning
 * and deactivates the object three seconds later, so coins already falling can finish.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GoldDown : MonoBehaviour
{
    public GameObject gold;

    void OnEnable()
    {
        StartCoroutine("GenerateGoldDown");
    }

    public void CloseGoldDown()
    {
        StopCoroutine("GenerateGoldDown");
        Invoke("Close", 3);
    }

    void Close()
    {
        gameObject.SetActive(false);
    }

    IEnumerator GenerateGoldDown()
    {
        while (true)
        {
            for (int i = 0; i < Random.Range(1, 4); i++)
            {
                GenerateGold();
                yield return new WaitForSeconds(0.04f);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    void GenerateGold()
    {
        GameObject go = Instantiate(gold, transform);
        go.transform.position += new Vector3(Random.Range(-3f, 3f), 0, 0);
        go.transform.DOLocalMove(go.transform.localPosition + new Vector3(0, -Screen.height * 1.3f, 0), 2.5f).SetEase(Ease.InBack);
        go.transform.DORotate(new Vector3(Random.Range(0, 30), Random.Range(0, 30), Random.Range(0, 360)), 2);
        Destroy(go, 3);
    }
}
