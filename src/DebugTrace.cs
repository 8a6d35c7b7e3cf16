/*
 * Logs text through Debug.Log, with a fixed trace prefix.
 */
using UnityEngine;

public class DebugTrace {
	public static void Trace (string text){
		Debug.Log ("TRACE :: " + text);
	}
}
