/*
 * Calls Progress.AllScreenKill(true) whenever a Brick-tagged collider enters this trigger.
 */
using UnityEngine;

public class DestroyTriiger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag=="Brick")
        {
            Progress.Instance.AllScreenKill(true);
        }
    }
}
