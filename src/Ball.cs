/*
 * Orients a fired ball along its velocity each frame and removes it after 7 seconds or on hitting
 * an object tagged Down.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    Rigidbody2D rig;

    void Start()
    {
        rig = GetComponent<Rigidbody2D>();

        if(ShootShop.Instance!=null)
        {
            // The trail is shown only when the shop's speedUp flag is set.
            if(ShootShop.Instance.speedUp)
                GetComponent<TrailRenderer>().enabled=true;
        }

        Destroy(gameObject, 7);
    }

    void Update()
    {
        transform.up = rig.velocity;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.transform.tag == "Down")
        {
            Destroy(gameObject);
        }
    }
}
