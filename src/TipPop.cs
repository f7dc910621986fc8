/*
 * Shows short text pop-ups built from a "tip" prefab loaded from Resources. The two-argument
 * GenerateTip parents it to CanvasTop and destroys it after a scale to 1.1 on unscaled time. The
 * three-argument version places it at a world position under Canvas and animates it in scaled time
 * before destroying it. ShowFull activates fullTip through the singleton.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipPop : MonoBehaviour
{

    public GameObject fullTip;
    private static TipPop instance;

    public static TipPop Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }


    public static void GenerateTip(string str, float time)
    {
        GameObject ori = Resources.Load("tip") as GameObject;
        GameObject go = Instantiate(ori, GameObject.Find("CanvasTop").transform);
        Text text = go.GetComponent<Text>();
        text.text = str;
        text.transform.DOScale(1.1f, time).OnComplete(() =>
          {
              Destroy(text.gameObject);
          }).SetUpdate(true);
    }

    //在世界坐标上显示并飘得越来越高
    public static void GenerateTip(string str, float time, Vector3 pos)
    {
        GameObject ori = Resources.Load("tip") as GameObject;
        GameObject go = Instantiate(ori, GameObject.Find("Canvas").transform);

        go.transform.position = pos;

        Text text = go.GetComponent<Text>();
        text.text = str;
        text.transform.DOScale(1.1f, time);
        // DOLocalMove targets local (0, 100, 0), not a point 100 above pos, so the tip drifts
        // toward that spot while it scales.
        text.transform.DOLocalMove(Vector3.up * 100f, time).OnComplete(() =>
        {
            Destroy(text.gameObject);
        });
    }

    public void ShowFull()
    {
        fullTip.SetActive(true);
    }
}
