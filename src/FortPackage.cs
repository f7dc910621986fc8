/*
 * Removes itself and generates a fort, either when clicked or eight seconds after being enabled.
 */
using UnityEngine;

public class FortPackage : MonoBehaviour
{
    [HideInInspector]
    public int fortIndex;

    [HideInInspector]
    public int index;

    void OnEnable()
    {
        Invoke("OnClick",8);
    }

    public void OnClick(){
        Destroy(gameObject);
        // fortIndex is 1-based: a value of 1 selects forts[0].
        FortGenerate.Instance.GenerateFort(index,Plantform.Instance.forts[fortIndex-1].gameObject);
    }
}
