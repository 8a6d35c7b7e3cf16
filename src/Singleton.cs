/*
 * Exposes the base class's instance through a static Instance property; Awake does nothing.
 */
using UnityEngine;

public abstract class Singleton<T> : SAC_Singleton<T> where T : MonoBehaviour {

	//シーン上のTを返す（なければ作る）
	public static T Instance {
		get { return instance; }
	}

	protected void Awake () {
	}
}
