using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Coins and stars that fly from where they were earned to the counters, and what they pay when
/// they land. The flights run on unscaled time, so payouts also land while a popup has paused the
/// game.
/// </summary>
public class FlyDiamond : MonoBehaviour
{
    private static FlyDiamond instance;
    public static FlyDiamond Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject coin;
    public GameObject star;

    /// <summary>
    /// Multiplier on the gold of brick kills: 5 while the 5x earnings run, else 1.
    /// </summary>
    private int buff = 1;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// many sends 10 coins worth value each, else one coin worth value. Each coin adds its worth to
    /// Gold and, when progress is set, to the league bar; only those brick payouts get the 5x
    /// earnings.
    /// </summary>
    public void DestroyBrick(Transform from, float value, bool progress, bool many)
    {
        int count = many ? 10 : 1;
        float gold = progress ? value * buff : value;
        for (int i = 0; i < count; i++)
        {
            Fly(coin, from, Gold.Instance.transform, i * 0.03f, () =>
            {
                Gold.Instance.GetGold(gold);
                if (progress)
                {
                    Progress.Instance.UpdateValue(value);
                }
            });
        }
    }

    /// <summary>
    /// The gold of a brick blown up by a screen blast goes into the piggy bank.
    /// </summary>
    public void AllScreenDestroy(Transform from, float value)
    {
        Fly(coin, from, PiggyGold.Instance.transform, 0, () =>
        {
            PiggyGold.Instance.GetGold(value);
        });
    }

    public void DestroyBoss(Transform from, int stars)
    {
        Fly(star, from, Diamond.Instance.transform, 0, () =>
        {
            Diamond.Instance.GetDiamond(stars);
        });
    }

    /// <summary>
    /// Only the show: the callers add the stars themselves.
    /// </summary>
    public void IAP_Star(Transform from)
    {
        for (int i = 0; i < 5; i++)
        {
            Fly(star, from, Diamond.Instance.transform, i * 0.05f, null);
        }
    }

    /// <summary>
    /// 5x earnings for 60 s; a new call starts the 60 s again. At the end the gold rain stops.
    /// </summary>
    public void StartAddtionBuff()
    {
        StopCoroutine("AddtionBuff");
        StartCoroutine("AddtionBuff");
    }

    IEnumerator AddtionBuff()
    {
        buff = 5;
        yield return new WaitForSeconds(60);
        buff = 1;
        BrickGenerate.Instance.CloseBrick5X();
    }

    void Fly(GameObject prefab, Transform from, Transform to, float delay, TweenCallback land)
    {
        GameObject go = Instantiate(prefab, from.position, Quaternion.identity, transform);
        go.transform.DOMove(to.position, 0.6f).SetDelay(delay).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            Destroy(go);
            if (land != null)
            {
                land();
            }
        });
    }
}
