/*
 * Tracks which platform slots hold a fort and saves or rebuilds them through PlayerPrefs.
 * plantforms_go holds each slot's placed fort, with null for an empty slot, and Awake sizes it and
 * goState to match plantforms. SaveFort writes each slot's fortLv under "plantform" plus the
 * index, or 0 for empty and Package slots. RestoreFort regenerates forts from those keys and from
 * five plantform_shoot keys, which map to slots 10 to 14.
 */
using System.Collections.Generic;
using UnityEngine;
public class Plantform : MonoBehaviour
{
    private static Plantform instance;
    public static Plantform Instance{
        get{
         return instance;
        }
    }
    public Transform[] plantforms;
    [HideInInspector]
    public Transform[] plantforms_go;
    [HideInInspector]
    public int[]goState;

public Transform[] forts;

[HideInInspector]
public bool targeting_self=false;
    void Awake()
    {
        int count = plantforms.Length;
        plantforms_go =new Transform[count];
        goState = new int[count];
        instance = this;
    }

    int maxSpaceNumber =10;

    /// <summary>
    /// Adds attack divided by shoot rate for each real fort; a sum of exactly 0, as with no forts,
    /// returns 5. Example: rate 0.5 and attack 3 add 6.
    /// </summary>
    public float GetTotalLevel()
    {
        float sum =0;
        for (int i = 0; i < plantforms.Length; i++)
        {
           if(plantforms_go[i]!=null&&!plantforms_go[i].name.Contains("Package"))
           {
               ShootBall s = plantforms_go[i].Find("RealTank").GetComponent<ShootBall>();
               sum +=(1/s.shootRate)*s.shootAtack;
           }
        }
        if(sum==0)
        {
            return 5;
        }
        else
        return sum;
    }

    public void RestoreFort()
    {
        for (int i = 0; i < plantforms.Length; i++)
        {
            int lv = PlayerPrefs.GetInt("plantform"+i,0);
            if(lv==0)
            {
                continue;
            }
            // A stored level lv maps to forts[lv-1], so level 1 uses the first prefab.
            FortGenerate.Instance.GenerateFort(i,forts[lv-1].gameObject);
        }

        for (int i = 0; i < 5; i++)
        {
              int lv = PlayerPrefs.GetInt("plantform_shoot"+i,0);
            if(lv==0)
            {
                continue;
            }
            FortGenerate.Instance.GenerateFort(i+10,forts[lv-1].gameObject);
            // Each plantform_shoot key is cleared once it is used, and SaveFort then records the
            // new layout.
            PlayerPrefs.SetInt("plantform_shoot"+i,0);
            SaveFort();
        }
    }

    public void SaveFort()
    {
        for (int i = 0; i < plantforms.Length; i++)
        {

          if(plantforms_go[i]!=null&&!plantforms_go[i].name.Contains("Package"))
           {
              ShootBall s = plantforms_go[i].Find("RealTank").GetComponent<ShootBall>();
              PlayerPrefs.SetInt("plantform"+i,s.fortLv);
           } 
           else{
               PlayerPrefs.SetInt("plantform"+i,0);
           }  
        }         
    }

    public bool CheckFullFort()
    {
        int num =0;
        // Only the first 10 slots are counted, and the result is true once all 10 are filled.
        for (int i = 0; i < 10; i++)
        {
            if(plantforms_go[i]!=null)
            {
                num ++;
            }
        }
        return num>=maxSpaceNumber;
    }

    public List<Transform> GetEmptySpace()
    {
        List<Transform> empty =new List<Transform>();
        for (int i = 0; i < 10; i++)
        {
              if(plantforms_go[i]==null)
            {
               empty.Add(plantforms[i]);
            }
        }
        return empty;
    }
}
