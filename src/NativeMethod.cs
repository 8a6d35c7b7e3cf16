/*
 * Static bridge from Unity to Android Java code. Through JNI wrappers it calls either a plugin
 * class or the current Unity activity to run a plugin function, start a purchase, restore
 * purchases and fetch a device token.
 */
using UnityEngine;

public class NativeMethod : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the object this component is on; the static methods never read it.
	/// </summary>
	private static GameObject m_instance; //this game object

	public void Awake (){
		m_instance = gameObject;
	}

    public static void CallFuncA (string str){

		DebugTrace.Trace ("CallFuncA");
        //Androidプラグインを呼ぶ
        DebugTrace.Trace ("CallFuncA00");
		AndroidJavaObject plugin = new AndroidJavaObject("com.dordazo.kabedon.NativeMethodJava");
        DebugTrace.Trace ("CallFuncA01");
		if (plugin != null) {
            DebugTrace.Trace ("CallFunc2");

			plugin.Call("FuncA", str);
		}
        DebugTrace.Trace ("CallFuncA00");
	}

    //課金を行うためのメソッド
    public static void requestPurchase(string product_id){

        Debug.Log("NATIVE METHOD requestPurchase :: " + product_id);

        // The running activity is obtained from UnityPlayer.currentActivity and receives the
        // purchase request.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        var activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        if (activity != null) {
            Debug.Log ("NATIVE METHOD requestPurchase ::m_plugin AYUYO--- " );
            activity.Call("requestPurchase", product_id);
        }

    }

    //課金リストリストアで確認を行うためのメソッド
    public static string startRestore(){

        // Returns an empty string when no activity is found; otherwise it returns what the
        // activity's restore method returns.
        string result = string.Empty;
 
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
 
        var activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
 
        if (activity != null) {
            Debug.Log ("NATIVE METHOD requestPurchase ::m_plugin AYUYO--- " );
            result = activity.Call<string>("restore");
        }
        return result;

    }

    //デバイストークンを取得するためのメソッド
    public static string getDeviceToken(){

		DebugTrace.Trace ("getDeviceToken");
		string deviceToken = null;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");


		// The plugin's getDeviceToken takes the application context, so that context is fetched
		// from the current activity first.
		AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplicationContext");

        //Androidプラグインを呼ぶ
        DebugTrace.Trace ("getDeviceToken00");
		AndroidJavaObject plugin = new AndroidJavaObject("com.dordazo.kabedon.NativeMethodJava");
		DebugTrace.Trace ("getDeviceToken01");
		if (plugin != null) {
            DebugTrace.Trace ("getDeviceToken2");
			deviceToken = plugin.Call<string>("getDeviceToken",appContext);
		}

        return deviceToken;

    }


}
