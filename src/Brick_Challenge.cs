/*
 * A challenge-mode brick that shows its health on a TextMesh and loses the atk of each ball that
 * hits it. A hit it survives spawns a fading shadow pulse. A killing hit plays a particle effect
 * and haptics, may stop the alarm, and checks for the last brick. The brick is then removed
 * according to its name prefix, with boss and star bricks paying out first. When the last brick
 * falls, a pass popup appears with a yes button and an ad-backed double button. Both buttons pass
 * the level, destroy the scene and can raise maxUnLockLv.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using LitJson;

public class Brick_Challenge : MonoBehaviour
{
    TextMesh healthText;
    /// <summary>
    /// Start reads healthInt for the first label, so it has to hold the brick's health before Start
    /// runs.
    /// </summary>
    public float healthInt;
    public GameObject brickShadow;

    private void Start()
    {
        healthText = transform.Find("health").GetComponent<TextMesh>();
        string value = Conversion.StringUnitBrick(healthInt);
        // Four-character labels on bricks not named brickBoss drop to font size 37.
        if (value.Length == 4&& !name.StartsWith("brickBoss"))
            healthText.fontSize = 37;
        healthText.text = value;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // A block already untagged below was destroyed by an earlier hit in this frame.
        if (gameObject.tag == "Untagged") return;
        // The colliding object has to carry a BallAtk component, whose atk is taken from health.
        float atk = coll.gameObject.GetComponent<BallAtk>().atk;
        healthInt -= atk;
        // Health below 1 goes to the destroyed branch, as it removes the block below, so a hit
        // that leaves zero or a fraction still counts as a kill.
        if (Conversion.FloatCompare(healthInt,0)&& healthInt>=1)
        {
            BrickAttacked();
        }
        else
        {
            BrickDestroied();
        }
        // The label is refreshed after either branch, so a surviving brick shows its new health.
        healthText.text = Conversion.StringUnitBrick(healthInt);

        // This test mirrors the else branch above; a brick whose name matches none of the three
        // prefixes keeps its tag and is not destroyed here.
        if (!Conversion.FloatCompare(healthInt,0)||healthInt<1)
        {
            if (transform.name.StartsWith("brickSquare"))
            {
                gameObject.tag = "Untagged";
                Destroy(gameObject);
            }

            else if (transform.name.StartsWith("brickBoss"))
            {
                gameObject.tag = "Untagged";
                // Boss and star bricks pay out through DestroyBoss before they are removed.
                FlyDiamond.Instance.DestroyBoss(transform,1);
                Destroy(gameObject);
            }
            else if (transform.name.StartsWith("brickStar"))
            {
                gameObject.tag = "Untagged";
                FlyDiamond.Instance.DestroyBoss(transform, 1);
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Plays the same effect as a kill but without haptics, the alarm check or the pass check.
    /// </summary>
    public void AllDestroied()
    {
        GameObject go = Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5), Quaternion.identity);
        Destroy(go, 2f);
        Destroy(gameObject);
    }

    #region 被打
    void BrickAttacked()
    {
        // The shadow is a child placed at the brick's centre, then grown and faded.
        GameObject go = Instantiate(brickShadow,transform);
        Transform goTrans = go.transform;
        goTrans.localPosition = Vector3.zero;
        Color color = goTrans.GetComponent<SpriteRenderer>().color;
        // Boss shadows pulse slower and fainter (0.5 s to alpha 0.1) than square ones (0.2 s to
        // alpha 0.3).
        if (transform.name.StartsWith("brickBoss"))
        {
            //DG动画
            goTrans.DOScale(1.2f, 0.5f).OnComplete(delegate ()
            {
                Destroy(go);
            });
            goTrans.GetComponent<SpriteRenderer>().DOColor(new Color(color.r, color.g, color.b, 0.1f), 0.5f);
        }
        else if (transform.name.StartsWith("brickSquare"))
        {
            //DG动画
            goTrans.DOScale(1.2f, 0.2f).OnComplete(delegate ()
            {
                Destroy(go);
            });
            goTrans.GetComponent<SpriteRenderer>().DOColor(new Color(color.r, color.g, color.b, 0.3f), 0.2f);
        }
    }

    #endregion

    #region 被毁
    void BrickDestroied()
    {
        GameObject go = Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5), Quaternion.identity);
        Destroy(go, 2f);
        MultiHaptic.HapticHeavy();
        // The alarm is stopped only when the nearest brick distance is above 0.
        if (BrickMesh.Instance.GetNearestDistance() > 0)
        {
            Alarm.Instance.StopAlarm();
        }
        //挑战奖励
        //到达最后一个砖块
        CheckChallengePass();
    }

    private void CheckChallengePass()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Brick");
        // The dying brick is untagged only after this runs, so it still counts; a count of 1 means
        // it was the last.
        if (gos.Length <= 1)
        {
            GameObject goo = Instantiate(Challenge.Instance.PassPop, GameObject.Find("Canvas").transform);
            // Shooting is switched off while the pass popup is shown.
            GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall>().shootSwitch = false;
            if(!TTADManager.Instance.couldShow)
            {
                goo.transform.Find("double").GetComponent<Button>().interactable = false;
            }
            goo.transform.Find("yes").GetComponent<Button>().onClick.AddListener(delegate
            {
                Challenge.Instance.PassChallengeLv(Challenge.Instance.curLv,false);
                Challenge.Instance.DestroyScene();
                Destroy(goo);
                TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "success");
                int curLv = Challenge.Instance.curLv;
                int curMaxLv = PlayerPrefs.GetInt("maxUnLockLv", 1);
                // The unlock rises only when the furthest unlocked level is passed: passing 3 with
                // 3 unlocked gives 4, while replaying 2 leaves it at 3.
                if (curLv >= curMaxLv)
                {
                    PlayerPrefs.SetInt("maxUnLockLv", curLv + 1);
                }
            });
            goo.transform.Find("double").GetComponent<Button>().onClick.AddListener(delegate
            {
                TTADManager.Instance.Ad_Show_Event("DoubleChallenge");
                TTADManager.Instance.Ad_Button_Click("DoubleChallenge");
                TTADManager.Instance.AutoShowReward();
                TTADManager.Instance.CheckRewardEvent();
                TTADManager.Instance.RewardFinish += delegate
                {
                    TTADManager.Instance.Ad_View("DoubleChallenge");
                    // Same steps as the yes button, but passing with true, and only after the ad
                    // reward finishes.
                    Challenge.Instance.PassChallengeLv(Challenge.Instance.curLv,true);
                    Challenge.Instance.DestroyScene();
                    Destroy(goo);
                    TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "success");
                    int curLv = Challenge.Instance.curLv;
                    int curMaxLv = PlayerPrefs.GetInt("maxUnLockLv", 1);
                    if (curLv >= curMaxLv)
                    {
                        PlayerPrefs.SetInt("maxUnLockLv", curLv + 1);
                    }
                };
            });
        }
    }

    #endregion

}
