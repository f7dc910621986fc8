/*
 * Calls the native _goodGuide function, but only on the iPhone player.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class GameReview{	
	[DllImport("__Internal")]
	static extern void _goodGuide();
	public static void GoodGameGuide() {if (Application.platform == RuntimePlatform.IPhonePlayer)_goodGuide();}

}
