/*
 * Loops a shrink-and-fade pulse on the sprite: each frame its size and alpha ease toward zero, and
 * near zero they snap back to 1.1 and to the color the sprite had when the loop began.
 */
using UnityEngine;
using System.Collections;


public class FivePs : MonoBehaviour {

    SpriteRenderer sprite;
	// Use this for initialization
	void OnEnable () {
        StartCoroutine(ChangeSize());
	}
	
	IEnumerator ChangeSize()
    {
        sprite = GetComponent<SpriteRenderer>();
        Color c = sprite.color;
        while (true)
        {
            // Lerping by deltaTime removes about that fraction of what remains each frame, so
            // starting from 1.1 the reset comes after roughly two seconds.
            sprite.size = Vector2.Lerp(sprite.size, Vector2.zero, Time.deltaTime * 1.0f);
             sprite.color = Color.Lerp(sprite.color, new Color(c.r, c.g, c.b,0), Time.deltaTime * 1.0f);
            if (Vector2.Distance(sprite.size,Vector2.zero)<0.2f)
            {
                sprite.size = Vector2.one * 1.1f;
                sprite.color = c;
            }
            yield return null;
        }
    }
}
