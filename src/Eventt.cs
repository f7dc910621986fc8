/*
 * Moves a clickable UI object along two set paths in turn, three rounds of each, then parks it at
 * initPos and waits before flying again. Start turns the path Transforms into position arrays and
 * schedules the first flight. A click opens the event popup with a random type and sends the
 * object home. The click and DelayMove stop or reschedule the flight through the names StartMove,
 * used with Invoke, and EventMove, the coroutine started by string.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Eventt : MonoBehaviour
{

    public Transform initPos;

    public Transform[] pathPos;
    public Transform[] path2Pos;
    Vector3[] path;
    Vector3[] path2;

    public GameObject eventPop;

    static Eventt instance;
    public static Eventt Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        path = new Vector3[pathPos.Length];
        // path2 is sized by pathPos, so path2Pos needs at least as many entries as pathPos.
        path2 = new Vector3[pathPos.Length];
        for (int i = 0; i < pathPos.Length; i++)
        {
            path[i] = pathPos[i].position;
            path2[i] = path2Pos[i].position;
        }
        Invoke("StartMove", 50);

        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            // Random.Range with ints excludes the upper bound, so type is 1 or 2.
            eventPop.GetComponent<EventPop>().type = Random.Range(1, 3);
            eventPop.SetActive(true);
            transform.DOKill();
            // Stopping by name works because StartMove starts the coroutine with the same string.
            StopCoroutine("EventMove");
            // SetUpdate(true) runs the tween on unscaled time, so it still finishes if
            // Time.timeScale is 0.
            transform.DOMove(initPos.position, 0.5f).SetUpdate(true);
        });
    }

    IEnumerator EventMove()
    {
        transform.position = initPos.position;
        transform.DOMove(pathPos[0].position, 0.5f);
        int i = 0;
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            transform.DOPath(path, 6, PathType.Linear, PathMode.Sidescroller2D).OnComplete(() =>
            {
                transform.DORotate(new Vector3(0, 0, -45), 1);
            });
            // Each 6 s path gets an 8 s wait, which leaves room for the 1 s rotation; one round
            // takes 16 s, and three rounds take 48 s.
            yield return new WaitForSeconds(8);

            transform.DOPath(path2, 6, PathType.Linear, PathMode.Sidescroller2D).OnComplete(() =>
            {
                transform.DORotate(new Vector3(0, 0, 0), 1);
            });
            yield return new WaitForSeconds(8);
            i++;
            if (i >= 3)
            {
                transform.DOMove(initPos.position, 0.5f);
                // After the third round the next flight is scheduled 90 s later.
                Invoke("StartMove", 90);
                break;
            }
        }
        yield return null;
    }

    void StartMove()
    {
        StartCoroutine("EventMove");
    }

    public void DelayMove()
    {
        // A later call replaces a pending start, so the flight starts once.
        CancelInvoke("StartMove");
        Invoke("StartMove", 140);
    }
}
