    /*
     * Ends a challenge as failed when a brick enters this trigger. It destroys every brick, stops
     * the alarm, plays a heavy haptic, sets gameover and reports the failure. It then shows the
     * fail popup and disables the fort's shooting until the player confirms.
     */
    using UnityEngine;
    using UnityEngine.UI;
    
    public class DestroyTriiger_Challenge : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D coll)
        {
            // Once gameover is set below, later bricks reaching the trigger are ignored, so the
            // failure runs only once.
            if (Challenge.Instance.gameover)
            {
                return;
            }

            if(coll.tag == "Brick")
            {
                GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
                foreach (var item in bricks)
                {
                    item.GetComponent<Brick_Challenge>().AllDestroied();
                }
                Alarm.Instance.StopAlarm();
                MultiHaptic.HapticHeavy();
                Challenge.Instance.gameover = true;

                //关卡失败
                TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "fail");

                GameObject goo = Instantiate(Challenge.Instance.FailPop, GameObject.Find("Canvas").transform);
                GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall>().shootSwitch = false;
                // Confirming closes the popup, tears down the challenge scene, reopens the
                // challenge UI and reinitialises it.
                goo.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>{
                    Destroy(goo);
                    Challenge.Instance.DestroyScene();
                    Challenge.Instance.challengeUI.SetActive(true);
                    Challenge.Instance.InitUI();
                });
            }
        }

    }
