/*
 * Handles dragging a turret between slots tracked by the Plantform singleton. There, plantforms_go
 * holds the turret in each slot and goState marks it free (0), held (1) or merging (2). A press
 * marks the slot held and a drag follows the mouse. A release raycasts the UI canvas to find the
 * slot under the pointer. An empty slot takes the turret, and a same-named turret below top level
 * merges into the next level. Any other turret swaps places, and the trash can opens a confirm
 * pop-up. Slots above index 9 are platforms where the turret aims and fires; lower ones are ground
 * slots where it idles.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TankMerge :MonoBehaviour
{
    /// <summary>
    /// Every handled release clears this flag, and MouseCD restores it 0.2 real seconds later.
    /// Until then presses, drags and releases are ignored.
    /// </summary>
    bool mouseCD = true;

    GameObject canvas;

    [HideInInspector]
    public Vector3 initPos;

    ShootBall shootBall;
    Plantform plantform;

    FortGenerate fortGenerate;
    [HideInInspector]
    public TankController tankController;

    [HideInInspector]
    public int plantformIndex;


    private void Start()
    {
        canvas = GameObject.Find("Canvas");
        // Requires a child named RealTank that carries ShootBall.
        shootBall = transform.Find("RealTank").GetComponent<ShootBall>();
        fortGenerate = FortGenerate.Instance;
       
        plantform = Plantform.Instance;
        tankController = GetComponent<TankController>();
    }
    void OnMouseDrag()
    {
        // Dragging is ignored while the game is paused (timeScale 0), so pop-ups can stop turret
        // moves, and while the turret is merging (state 2), whose press was refused.
        if (!mouseCD || Time.timeScale == 0 || plantform.goState[plantformIndex] == 2)
            return;
        //响应实际地点坐标
        Vector3 trans = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 tempPos = new Vector3(trans.x, trans.y, 89);
        transform.position = tempPos;
    }
    void OnMouseDown()
    {
        if (!mouseCD || Time.timeScale == 0)
            return;

        // Only a turret in a free slot can be picked up; a held or merging one ignores the press.
        if (plantform.goState[plantformIndex] != 0)
            return;

        plantform.goState[plantformIndex] = 1;

        // Picking a turret up from a platform stops its aiming and firing for the drag. Drop or
        // reset code turns them back on.
        if (plantformIndex > 9)
        {
            tankController.StopAimNearestBrick();
            shootBall.shootSwitch = false;
        }
    }
    void OnMouseUp()
    {
        if (!mouseCD || Time.timeScale == 0 || plantform.goState[plantformIndex] == 2)
            return;

        // The cooldown starts before any drop logic, so a second release within 0.2 s is ignored.
        mouseCD = false;
        StartCoroutine("MouseCD");

        //当鼠标松开时
        GameObject overUI = GetOverUI();

        // The target index is the text after "form" in the UI object's name, so "plantform12"
        // splits into "plant" and "12" and gives 12. A slot-tagged name without "form" makes the
        // index lookup throw.
        if (overUI != null && overUI.tag == "plantform")
        {
            //如果可以移动
            int nextPlantIndex = int.Parse(overUI.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);

            //如果目标地点为空
            if (plantform.plantforms_go[nextPlantIndex] == null)
            {
                // Keeps the old slot index after plantformIndex changes below.
                int tempIndex = plantformIndex;

                //更新记录
                plantform.plantforms_go[nextPlantIndex] = this.transform;
                plantform.plantforms_go[plantformIndex] = null;

                //恢复状态
                plantform.goState[nextPlantIndex] = 0;
                // Both slots go back to free, which also releases the held state set on press.
                plantform.goState[plantformIndex] = 0;

                //保存索引
                plantform.SaveFort();

                plantformIndex = nextPlantIndex;


                //杯子到平台上
                if (nextPlantIndex > 9)
                {
                    // The platform position is the slot's world point plus the PlantformPos nudge.
                    // For example, plantform13 adds (0.1, 0.21, 0).
                    transform.position = overUI.transform.parent.TransformPoint(overUI.transform.localPosition) + PlantformPos(overUI);


                    shootBall.shootSwitch = true;

                    // The first drop onto a platform while DeagGuide is unset ends the drag
                    // tutorial. It sets the flag, spawns a brick, hides the guide and lets
                    // LevelMode check for a challenge.
                    if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
                    {
                        PlayerPrefs.SetInt("DeagGuide", 1);
                        BrickGenerate.Instance.GenerateNewBrick();
                        Progress.Instance.guide.SetActive(false);
                        if (GuideManager.Instance)
                            GuideManager.Instance.dragFinger.SetActive(false);
                        LevelMode.Instance.CheckChallengeAfter();
                    }

                    transform.localScale = new Vector3(fortGenerate.plantformSize, fortGenerate.plantformSize, 1);
                    tankController.AimNearestBrick();


                }
                //杯子到地上
                else
                {
                    // A ground turret sits 12 units below its slot and 1 unit toward negative z,
                    // in the slot parent's local space.
                    transform.position = overUI.transform.parent.TransformPoint(overUI.transform.localPosition + new Vector3(0, -12, -1));
                    tankController.StopAimNearestBrick();

                    shootBall.shootSwitch = false;
                    CorrectRotation(tempIndex, transform);
                    transform.localScale = new Vector3(fortGenerate.spaceSize, fortGenerate.spaceSize, 1);
                }

                // Every placement shifts the turret 100 local units toward negative z before
                // initPos is taken, so a reset returns it to that depth.
                transform.localPosition += new Vector3(0, 0, -100);
                initPos = transform.position;

                // This is only still 0 after a ground drop, since a platform drop sets it above.
                // The drag hint then points at the new position.
                if (PlayerPrefs.GetInt("DeagGuide", 0) == 0)
                {
                    GuideManager.Instance.DragGuide(transform.position);
                }
            }
            else
            {
                // A slot holding a name containing "Package" refuses the drop.
                if (plantform.plantforms_go[nextPlantIndex].name.Contains("Package"))
                {
                    ResetFort();
                    return;
                }
                // A held or merging target refuses the drop.
                if (plantform.goState[nextPlantIndex] != 0)
                    ResetFort();
                else
                {
                    Transform next = plantform.plantforms_go[nextPlantIndex];
                    // fortLv n lives at forts[n-1], so forts[nextFortLevel] is the next level. A
                    // merge of two level-2 turrets spawns forts[2], which is level 3. When
                    // nextFortLevel equals forts.Length there is no higher level, so the drop is
                    // refused. Turrets count as the same when their object names match.
                    int nextFortLevel = next.Find("RealTank").GetComponent<ShootBall>().fortLv;

                    //如果目标是一样的炮台 且 没有运动中
                    if (next.name == this.name)
                    {
                        //如果是最大等级
                        if (nextFortLevel == plantform.forts.Length)
                        {
                            ResetFort();
                            return;
                        }

                        //如果目标是自己原地
                        if (nextPlantIndex == plantformIndex)
                        {
                            ResetFort();
                            return;
                        }
                        //自己的状态设置为合并中
                        plantform.goState[nextPlantIndex] = 2;
                        plantform.goState[plantformIndex] = 2;
                        //自己移动到目标点后合并成1个炮台 等级+1

                        AudioManager.Instance.PlayAudio("mergeFortAudio");
                        Vector3 nextPos = next.position;

                        // The target steps 0.5 left and this turret 0.5 right over 0.15 s, then
                        // both slide onto nextPos in 0.2 s. The merge finishes after 0.35 s of
                        // scaled time.
                        next.DOMove(nextPos - new Vector3(0.5f, 0, 0), 0.15f).OnComplete(() =>
                        {
                            next.DOMove(nextPos, 0.2f);


                        });

                        transform.DOMove(nextPos + new Vector3(0.5f, 0, 0), 0.15f).OnComplete(() =>
                        {
                            transform.DOMove(nextPos, 0.2f).OnComplete(() =>
                            {
                                MergeEffect(nextPos + new Vector3(0, 0.2f, 0));

                                //更改状态
                                plantform.goState[nextPlantIndex] = 0;
                                plantform.goState[plantformIndex] = 0;
                                plantform.plantforms_go[plantformIndex] = null;

                                GameObject go = fortGenerate.GenerateFort(nextPlantIndex, plantform.forts[nextFortLevel].gameObject);

                                Plantform.Instance.SaveFort();

                                // Only the first time a level is reached: with maxFortLv 3,
                                // merging two level-3 turrets records 4. It then logs, reports the
                                // level, sets FreeBuy and shows MergePop.
                                if (nextFortLevel + 1 > PlayerPrefs.GetInt("maxFortLv", 1))
                                {
                                    FaceBookGetLog.Instance.LogUnlockFort(nextFortLevel + 1);
                                    TTADManager.Instance.Update_Level(nextFortLevel + 1);
                                    PlayerPrefs.SetInt("maxFortLv", nextFortLevel + 1);
                                    PlayerPrefs.SetInt("FreeBuy", 1);
                                    Instantiate(PopManager.Instance.MergePop, GameObject.Find("CanvasTop").transform);
                                }

                                // Both originals are removed only after the replacement exists;
                                // destroying this object ends the drag for good.
                                Destroy(next.gameObject);
                                Destroy(this.gameObject);

                                if (PlayerPrefs.GetInt("MergeGuide", 0) == 0)
                                {
                                    PlayerPrefs.SetInt("MergeGuide", 1);
                                    Progress.Instance.guide.SetActive(true);
                                    GuideManager.Instance.DragGuide(go.transform.position);
                                }
                            });

                        });

                    }
                    else
                    //如果目标不是自己原本地 且 不是同样的杯子 则交换位置
                    {

                        //目标位置数据节点设置为当前位置节点

                        TankMerge targetTank = plantform.plantforms_go[nextPlantIndex].GetComponent<TankMerge>();

                        // The target takes this turret's old slot and this turret takes the
                        // target's. targetTank was fetched first because that array entry is
                        // overwritten next.
                        plantform.plantforms_go[plantformIndex] = plantform.plantforms_go[nextPlantIndex];


                        //目的位置数据节点设置为自身
                        plantform.plantforms_go[nextPlantIndex] = this.transform;

                        //自身当前位置设置为目标位置
                        int tempIndex = plantformIndex;
                        plantformIndex = nextPlantIndex;
                        // Both index fields are swapped so each turret keeps pointing at the slot
                        // it now occupies.
                        targetTank.plantformIndex = tempIndex;

                        //恢复状态
                        plantform.goState[tempIndex] = 0;
                        // Both slots return to free, releasing the held state of the dragged
                        // turret.
                        plantform.goState[plantformIndex] = 0;

                        //杯子到平台上
                        if (nextPlantIndex > 9)
                        {
                            shootBall.shootSwitch = true;

                            transform.localScale = new Vector3(fortGenerate.plantformSize, fortGenerate.plantformSize, 1);
                            transform.position = overUI.transform.parent.TransformPoint(overUI.transform.localPosition) + PlantformPos(overUI);
                            transform.localPosition += new Vector3(0, 0, -100);
                            initPos = transform.position;

                            tankController.AimNearestBrick();
                        }
                        //杯子到地上
                        else
                        {
                            tankController.StopAimNearestBrick();

                            shootBall.shootSwitch = false;
                            transform.localScale = new Vector3(fortGenerate.spaceSize, fortGenerate.spaceSize, 1);


                            // The rotation comes from the ground slot's parent angle, so the
                            // turret is upright after the move.
                            CorrectRotation(tempIndex, transform);


                            transform.position = overUI.transform.parent.TransformPoint(overUI.transform.localPosition + new Vector3(0, -12, -1));
                            transform.localPosition += new Vector3(0, 0, -100);

                            initPos = transform.position;
                        }

                        // target 到自己位置上
                        if (tempIndex > 9)
                        {
                            // The displaced turret now sits in tempIndex and is placed from
                            // plantforms[tempIndex]. It uses the same platform and ground rules,
                            // including the -100 depth shift and a fresh initPos.
                            targetTank.shootBall.shootSwitch = true;

                            plantform.plantforms_go[tempIndex].localScale = new Vector3(fortGenerate.plantformSize, fortGenerate.plantformSize, 1);

                            plantform.plantforms_go[tempIndex].position = plantform.plantforms[tempIndex].parent.TransformPoint(plantform.plantforms[tempIndex].localPosition) + PlantformPos(plantform.plantforms[tempIndex].gameObject);

                            plantform.plantforms_go[tempIndex].localPosition += new Vector3(0, 0, -100);
                            targetTank.initPos = plantform.plantforms_go[tempIndex].position;
                            targetTank.tankController.AimNearestBrick();
                        }
                        //target  到地上
                        else
                        {
                            targetTank.tankController.StopAimNearestBrick();

                            targetTank.shootBall.shootSwitch = false;
                            plantform.plantforms_go[tempIndex].localScale = new Vector3(fortGenerate.spaceSize, fortGenerate.spaceSize, 1);
                            CorrectRotation(nextPlantIndex, plantform.plantforms_go[tempIndex]);
                            plantform.plantforms_go[tempIndex].position = plantform.plantforms[tempIndex].parent.TransformPoint(plantform.plantforms[tempIndex].localPosition + new Vector3(0, -12, -1));
                            plantform.plantforms_go[tempIndex].localPosition += new Vector3(0, 0, -100);
                            targetTank.initPos = plantform.plantforms_go[tempIndex].position;
                        }

                        // A single save after both turrets have moved keeps the stored layout
                        // consistent with the swap.
                        plantform.SaveFort();
                    }
                }


            }
        }
        else if (overUI != null && overUI.name == "trashcan")
        {
            // The prefab's TrashPop gets this turret and a 0-based index before it is
            // instantiated. For example, "fort3(Clone)" splits to "3(Clone)", then to "3", giving
            // 2.
            TrashPop trashPop = PopManager.Instance.TrashcanPop.GetComponent<TrashPop>();
            trashPop.tankMerge = this;
            trashPop.fortIndex = int.Parse(transform.name.Split(new string[] { "fort" }, System.StringSplitOptions.None)[1].Split(new string[] { "(C" }, System.StringSplitOptions.None)[0]) - 1;

            Instantiate(PopManager.Instance.TrashcanPop, GameObject.Find("CanvasTop").transform);

        }
        else
        {
            // Dropping anywhere else, or on nothing, returns the turret to initPos.
            ResetFort();
        }
    }

    /// <summary>
    /// Empties this turret's slot, destroys it and saves the layout. Destroy is deferred, so the
    /// object still exists while SaveFort runs.
    /// </summary>
    public void ClearSelf()
    {
        plantform.plantforms_go[plantformIndex] = null;
        Destroy(gameObject);
        plantform.SaveFort();
    }

    /// <summary>
    /// Same as ResetFort, but a ground turret also has its local rotation cleared.
    /// </summary>
    public void ResetSelf()
    {
        transform.position = initPos;
        plantform.goState[plantformIndex] = 0;
        if (plantformIndex > 9)
        {
            shootBall.shootSwitch = true;
            tankController.AimNearestBrick();
        }
        else
        {
            tankController.StopAimNearestBrick();
            shootBall.shootSwitch = false;
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    /// <summary>
    /// Returns the extra offset for platform slots. plantform10 to 12 are raised 0.21, plantform13
    /// and 14 are also nudged 0.1 right and left, and any other name gets zero.
    /// </summary>
    Vector3 PlantformPos(GameObject go)
    {
        if (go.name == "plantform10" || go.name == "plantform11" || go.name == "plantform12")
        {
            return new Vector3(0, 0.21f, 0);
        }
        else if (go.name == "plantform13")
        {
            return new Vector3(0.1f, 0.21f, 0);
        }
        else if (go.name == "plantform14")
        {
            return new Vector3(-0.1f, 0.21f, 0);
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Maps plantform13 to -45 degrees and plantform14 to +45 around z; every other name gets no
    /// rotation.
    /// </summary>
    Quaternion PlantformQua(GameObject go)
    {
        if (go.name == "plantform10" || go.name == "plantform11" || go.name == "plantform12")
        {
            return Quaternion.Euler(0, 0, 0);
        }
        else if (go.name == "plantform13")
        {
            return Quaternion.Euler(0, 0, -45);
        }
        else if (go.name == "plantform14")
        {
            return Quaternion.Euler(0, 0, 45);
        }
        else
        {
            return Quaternion.identity;
        }
    }

    public GameObject GetOverUI()
    {
        // 检查鼠标点击事件
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        // 创建一个射线检测结果列表
        GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();

        // 使用图形射线投射器检查是否点击了UI按钮
        gr.Raycast(eventData, results);

        // 如果射线检测到UI，返回最上层的UI对象
        if (results.Count > 0)
        {  
           
            // GraphicRaycaster sorts hits by depth, so the first entry is the topmost element;
            // null means nothing was hit.
            return results[0].gameObject;
        }
        return null;
    }

    void MergeEffect(Vector3 pos)
    {
        GameObject go = Instantiate(PSManager.Instance.LevelUp, pos, Quaternion.identity);

        // The level-up effect is removed after 2 seconds.
        Destroy(go, 2);
    }

    IEnumerator MouseCD()
    {
        // Real time lets the cooldown end even while timeScale is 0.
        yield return new WaitForSecondsRealtime(0.2f);
        mouseCD = true;
    }

    public void ResetFort()
    {
        transform.position = initPos;
        // Frees the slot and turns aiming and firing back on only when it sits on a platform.
        plantform.goState[plantformIndex] = 0;
        if (plantformIndex > 9)
        {
            shootBall.shootSwitch = true;
            tankController.AimNearestBrick();
        }
        else
        {
            tankController.StopAimNearestBrick();
            shootBall.shootSwitch = false;

        }
    }

    void CorrectRotation(int index, Transform trans)
    {
        // The parent's z angle is truncated to an int and compared within 2 degrees. A parent at
        // 45.6 reads 45 and gets local -45, and one near 315 gets +45, so the world rotation comes
        // out near 0. Any other angle clears the local rotation.
        int angle = (int)trans.parent.eulerAngles.z;

        if (Mathf.Abs(angle - 45) < 2)
        {
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
        }
        else if (Mathf.Abs(angle - 315) < 2)
        {
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
        }
        else
        {
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }
}
