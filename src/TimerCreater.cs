/*
 * Instantiates CloneTemp once per app run, guarded by the static IsHaveUsed flag, and keeps the
 * clone alive across scene loads.
 */
using UnityEngine;

public class TimerCreater : MonoBehaviour
{
	public static bool IsHaveUsed = false;

	public GameObject CloneTemp;
	GameObject clone;

	void Awake()
	{
		if (!IsHaveUsed)
		{
			clone = Instantiate(CloneTemp, transform.position, transform.rotation);
			IsHaveUsed = true;
			DontDestroyOnLoad(clone);
		}
	}
}
