/*
 * Fires ball prefabs from this turret in bursts while shootSwitch is on. One coroutine, started in
 * Start, spawns shootNumber balls 0.1 seconds apart under the BallParent object. Each ball is
 * pushed along the turret's up direction, and shootDouble adds a twin ball from generatePos2.
 * Damage is scaled by the shop upgrade and rank bonuses when a ShopManager exists. The pause
 * between bursts is shootRate, multiplied by ShootShop's speed factor when a ShootShop exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootBall : MonoBehaviour
{
    [HideInInspector]
    public bool shootSwitch=false;
    public GameObject ball;

    public float shootAtack = 1; //伤害
    public float shootRate = 0.5f; //射速
    public float shootSpeed = 500; //子弹速度
    public int shootNumber = 1; //发射数量
    public float shootSize = 0.2f; //大小
    public Color shootColor = Color.white;
    public bool shootDouble=false; //双发

    Transform ballParent; //子弹存储层
    Transform generagePos,generagePos2;
    public int fortLv;

    void Start()
    {
        // Start needs a scene object named "BallParent" and child transforms named "generatePos"
        // and "generatePos2". The coroutine reads them on every shot.
        ballParent = GameObject.Find("BallParent").transform;
        generagePos = transform.Find("generatePos");
        generagePos2 = transform.Find("generatePos2");

        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        // Counts the balls fired in the current burst and goes back to 0 when the burst ends, so
        // the next burst starts fresh.
        int curShoot = 0;
        while (true)
        {
            if (shootSwitch)
            {
                while (true)
                {
                    AudioManager.Instance.PlayAudio("shootAudio");
                    GameObject go = Instantiate(ball, generagePos.position, Quaternion.identity, ballParent);

                    if (ShopManager.Instance)
                    {
                        // upLevel is saved 1-based, so level 1 reads upAddition[0].
                        float atkAdd = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
                        // The rank bonus is a percentage. For example, rankAddition_ATK 20 gives
                        // (100 + 20) / 100 = 1.2; with shootAtack 1 and upAddition 2, atk becomes
                        // 2.4.
                        float atkAdd_Rank = (100+PlayerPrefs.GetFloat("rankAddition_ATK",0)) / 100f;
                        go.GetComponent<BallAtk>().atk = shootAtack * atkAdd* atkAdd_Rank;
                    }
                    else
                    {
                        go.GetComponent<BallAtk>().atk = shootAtack;
                    }
                    go.transform.localScale *= 1.25f;
                    Rigidbody2D goRig = go.GetComponent<Rigidbody2D>();
                    goRig.AddForce(transform.up * shootSpeed);
                    go.transform.rotation = transform.rotation;

                    if (shootDouble)
                    {
                        GameObject go2 = Instantiate(ball, generagePos2.position, Quaternion.identity, ballParent);
                        // The twin ball copies the first ball's damage, which is already scaled,
                        // so both hit equally hard.
                        go2.GetComponent<BallAtk>().atk = go.GetComponent<BallAtk>().atk;
                        go2.transform.localScale *= 1.25f;
                        Rigidbody2D goRig2 = go2.GetComponent<Rigidbody2D>();
                        goRig2.AddForce(transform.up * shootSpeed);
                        go2.transform.rotation = transform.rotation;
                    }

                    curShoot++;
                    // With shootNumber 3, balls fire at 0, 0.1 and 0.2 seconds, and then the burst
                    // pause follows.
                    if (curShoot >= shootNumber)
                    {
                        curShoot = 0;
                        break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                if (ShootShop.Instance)
                {
                    // During a speed-up, ShootShop.speed is 0.5, so a shootRate of 0.5 waits only
                    // 0.25 seconds.
                    yield return new WaitForSeconds(shootRate * ShootShop.Instance.speed);
                }
                else
                {
                    yield return new WaitForSeconds(shootRate);
                }
            }
            // While the switch is off, this yields once per frame, so the loop polls shootSwitch
            // without blocking the frame.
            yield return null;
        }

    }


}
