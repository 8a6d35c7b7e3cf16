/*
 * Asks the current Android activity for its vibrator service and, when one is returned, vibrates
 * for the given milliseconds; a null service does nothing.
 */
using UnityEngine;

namespace DataUtils {
	public class Vib {
		//端末をmilliseconds振動させる
		public static void Vibrate(long milliseconds){
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
			if (vibrator != null) {
				vibrator.Call("vibrate", milliseconds);
			}
		}
	}
}
