/*
 * Tracks a brick's health against the attack of each colliding ball and plays a hit or destroy
 * effect. When the brick dies, it pays a reward, re-aims the tanks and removes the brick.
 * AllDestroied is a separate screen-clear path. Start must run before any hit, since it sets
 * totalHealth, which rewards are computed from.
 */
using UnityEngine;
using DG.Tweening;

public class Brick : MonoBehaviour
{
    TextMesh healthText;
    [HideInInspector]
    public float healthInt;
    float totalHealth;

    public GameObject brickShadow;

    private void Start()
    {
        healthText = transform.Find("health").GetComponent<TextMesh>();
        string str = Conversion.StringUnitBrick(healthInt);
        // Four-character health strings get a smaller font, except on boss bricks.
        if (str.Length == 4 && !name.StartsWith("brickBoss"))
        {
            healthText.fontSize = 37;
        }
        healthText.text = str;
        totalHealth = healthInt;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // A brick already untagged below was destroyed and paid by an earlier hit in this frame.
        if (gameObject.tag == "Untagged") return;
        float atk = coll.gameObject.GetComponent<BallAtk>().atk;

        healthInt -= atk;
        // Hit animation only while health is 1 or more; otherwise the destroy effect plays, as the
        // brick is removed below.
        if (Conversion.FloatCompare(healthInt, 0) && healthInt >= 1)
        {
            // 碰撞塊動畫
            BrickAttacked();
        }
        else
        {
            // 塊消失動畫/粒子
            BrickDestroied();
        }

        healthText.text = Conversion.StringUnitBrick(healthInt);
        // This test is the exact negation of the one above, so the removal branch runs exactly
        // when the destroy effect played.
        if ((!Conversion.FloatCompare(healthInt, 0) || healthInt < 1))
        {
            if (transform.name.StartsWith("brickSquare"))
            {
                // Destroy takes effect only at the end of the frame, so untagging first makes a
                // second hit this frame return early at the top.
                gameObject.tag = "Untagged";
                RotateFort();
                // The rate index comes from the 1-based maxFortLv (default 1 gives index 0).
                // Example: totalHealth 5 at rate 1 gives gold 0.5, below 1, so the undivided 5 is
                // sent with the last flag false; totalHealth 50 gives 5, sent with true.
                float gold = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1] / 10;
                if (gold < 1)
                {
                    FlyDiamond.Instance.DestroyBrick(transform, totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1], true, false);
                }
                else
                {
                    FlyDiamond.Instance.DestroyBrick(transform, gold, true, true);
                }
                Destroy(gameObject);
            }
            else if (transform.name.StartsWith("brickBoss"))
            {
                gameObject.tag = "Untagged";
                RotateFort();
                // Boss and star bricks pay a fixed 1 through DestroyBoss, whatever their health.
                FlyDiamond.Instance.DestroyBoss(transform, 1);
                Destroy(gameObject);
            }
            else if (transform.name.StartsWith("brickStar"))
            {
                gameObject.tag = "Untagged";
                RotateFort();
                FlyDiamond.Instance.DestroyBoss(transform, 1);
                Destroy(gameObject);
            }
        }
    }

    public void AllDestroied()
    {
        // Only bricks at or below TopPos are cleared; ones above it stay. Square bricks here pay
        // totalHealth times the rate, without the division by 10 used on a normal kill.
        if (transform.position.y <= BrickGenerate.Instance.TopPos.position.y)
        {
            GameObject obj = Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5), Quaternion.identity);
            Destroy(obj, 2);
            if (transform.name.StartsWith("brickSquare"))
            {
                float gold = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
                FlyDiamond.Instance.AllScreenDestroy(transform, gold);
            }
            Destroy(gameObject);
        }
    }

    void BrickAttacked()
    {
        // The shadow sits at the brick's centre and is destroyed when its grow-to-1.2 tween ends;
        // bosses take 0.5 s fading to alpha 0.1, squares 0.2 s to 0.3.
        GameObject obj = Instantiate(brickShadow, transform);
        Transform shadowTransform = obj.transform;
        shadowTransform.localPosition = Vector3.zero;
        Color color = shadowTransform.GetComponent<SpriteRenderer>().color;
        if (transform.name.StartsWith("brickBoss"))
        {
            shadowTransform.DOScale(1.2f, 0.5f).OnComplete(() =>
            {
                Destroy(obj);
            });
            shadowTransform.GetComponent<SpriteRenderer>().DOColor(new Color(color.r, color.g, color.b, 0.1f), 0.5f);
        }
        else if (transform.name.StartsWith("brickSquare"))
        {
            shadowTransform.DOScale(1.2f, 0.2f).OnComplete(() =>
            {
                Destroy(obj);
            });
            shadowTransform.GetComponent<SpriteRenderer>().DOColor(new Color(color.r, color.g, color.b, 0.3f), 0.2f);
        }
    }

    void BrickDestroied()
    {
        GameObject obj = Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5), Quaternion.identity);
        Destroy(obj, 2);

        MultiHaptic.HapticHeavy();

        if (BrickMesh.Instance.GetNearestDistance() > 0)
        {
            Alarm.Instance.StopAlarm();
        }
    }

    void RotateFort()
    {
        Transform[] plantforms = Plantform.Instance.plantforms_go;
        // Starts at index 10 and skips empty slots; each tank stops its current aim before aiming
        // at the nearest brick again.
        for (int i = 10; i < plantforms.Length; i++)
        {
            if (plantforms[i] != null)
            {
                plantforms[i].GetComponent<TankController>().StopAimNearestBrick();
                plantforms[i].GetComponent<TankController>().AimNearestBrick();
            }
        }
    }
}
