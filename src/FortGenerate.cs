/*
 * Places fort prefabs on the slots held by Plantform and animates them in with DOTween. Both
 * GenerateFort overloads instantiate a copy, record it in plantforms_go, set its goState to 2 and
 * disable its collider while it scales up from zero. The completion callback then stores the
 * settled position and slot index on TankMerge, sets goState back to 0 and re-enables the
 * collider. Slots 0 to 9 use spaceSize and a fixed local offset, and slots above 9 use
 * plantformSize and a name-based world offset. Start must run before either overload, because it
 * caches the Plantform singleton they read.
 */
using UnityEngine;
using DG.Tweening;

public class FortGenerate : MonoBehaviour
{
    private Plantform plantform;
    private Transform targetPlantform;
    /// <summary>
    /// Set in Awake, so callers reach whichever FortGenerate woke last.
    /// </summary>
    private static FortGenerate instance;
    public static FortGenerate Instance { get { return instance; } }

    [HideInInspector]
    public float spaceSize;                          //空位上炮台的大小
    [HideInInspector]
    public float plantformSize;                      //平台上炮台的大小


    void Awake()
    {
        instance = this;
        spaceSize = 130f;
        plantformSize = 150f;
    }

    void Start()
    {
        plantform = Plantform.Instance;
    }



    void Update()
    {
        // Pressing D wipes every saved PlayerPrefs key, including the league and guide keys that
        // Progress reads.
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
        }
    }


    public GameObject GenerateFort(int index, GameObject fortGO)                  //生成炮台
    {
        targetPlantform = plantform.plantforms[index];                                       //获取父类
        GameObject go = Instantiate(fortGO);                                         //生成对象
        TankMerge tankMerge = go.GetComponent<TankMerge>();
        plantform.plantforms_go[index] = go.transform;
        // State 2 marks the slot as busy while the spawn animation runs, and the callback sets it
        // back to 0.
        plantform.goState[index] = 2;
        float size = spaceSize;

        go.transform.SetParent(targetPlantform);                                        //设置为父类的子物体
        go.GetComponent<CircleCollider2D>().enabled = false;
        if (index <= 9)
        {
            go.transform.localPosition = new Vector3(0, -15f, -1);                          //设置父类下的相对位置
            size = spaceSize;
        }
        else
        {
            // Raised slots are placed in world space: the slot's local position is mapped through
            // its parent, and the PlantformPos offset is added, e.g. plantform13 adds (0.1, 0.21,
            // 0).
            go.transform.position = targetPlantform.parent.TransformPoint(targetPlantform.localPosition) + PlantformPos(targetPlantform.gameObject);
            size = plantformSize;
        }

        // This shift is applied after both branches, so raised slots also get it on top of their
        // world placement.
        go.transform.localPosition += new Vector3(0, 0, -100f);
        go.transform.localScale = Vector3.zero;

        // Overshoots to 1.3 times the target size in 0.25 s, then settles in 0.1 s; for a lower
        // slot that is 169 and then 130.
        go.transform.DOScale(new Vector3(size * 1.3f, size * 1.3f, 1), 0.25f).OnComplete(() =>
        {
            go.transform.DOScale(new Vector3(size, size, 1), 0.1f).OnComplete(() =>
            {
                // initPos is written only after scaling ends, so it holds the settled world
                // position.
                tankMerge.initPos = go.transform.position;
                tankMerge.plantformIndex = index;

                plantform.goState[index] = 0;
                go.GetComponent<CircleCollider2D>().enabled = true;

                if (index > 9)
                {
                    // Only forts on raised slots (index above 9) switch on shooting; forts on
                    // lower slots have their local rotation reset instead.
                    go.transform.Find("RealTank").GetComponent<ShootBall>().shootSwitch = true;
                }
                else
                {
                    go.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }


            });
        });

        return go;
    }

    /// <summary>
    /// Fills the first empty slot among indices 0 to 9, scanning upward; if all ten are taken,
    /// nothing is created.
    /// </summary>
    public void GenerateFort(GameObject fortGO)
    {
        Transform[] plantforms_go = plantform.plantforms_go;
        for (int i = 0; i < 10; i++)
        {
            if (plantforms_go[i] == null)
            {
                targetPlantform = plantform.plantforms[i];                                       //获取父类
                GameObject go = Instantiate(fortGO);                                         //生成对象
                TankMerge tankMerge = go.GetComponent<TankMerge>();
                plantform.plantforms_go[i] = go.transform;
                plantform.goState[i] = 2;

                go.transform.SetParent(targetPlantform);                                        //设置为父类的子物体 
                go.GetComponent<CircleCollider2D>().enabled = false;
                go.transform.localPosition = new Vector3(0, -15f, -1);                          //设置父类下的相对位置
                go.transform.localPosition += new Vector3(0, 0, -100f);

                go.transform.localScale = Vector3.zero;
                // Scales straight to spaceSize with an OutBack ease, instead of the two-step
                // overshoot used above.
                go.transform.DOScale(new Vector3(spaceSize, spaceSize, 1), 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    tankMerge.initPos = go.transform.position;
                    // The loop returns right after scheduling this callback, so the captured i no
                    // longer changes and still names the filled slot.
                    tankMerge.plantformIndex = i;

                    plantform.goState[i] = 0;
                    go.GetComponent<CircleCollider2D>().enabled = true;
                });
                return ;
            }
        }
       
    }


    Vector3 PlantformPos(GameObject go)                 //初始化上炮台的位置
    {
        // Matches slot objects by exact name, and any other name gets no offset.
        if (go.name == "plantform10" || go.name == "plantform11" || go.name == "plantform12")
        {
            return new Vector3(0, 0.21f, 0);
        }else if(go.name == "plantform13")
        {
            return new Vector3(0.1f, 0.21f, 0);
        }else if(go.name == "plantform14")
        {
            return new Vector3(-0.1f, 0.21f, 0);
        }
        else
        {
            return Vector3.zero;
        }
    }
}
