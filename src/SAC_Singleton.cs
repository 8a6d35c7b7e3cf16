/*
 * Lazy singleton: instance returns the cached T, or else finds one in the scene, or else creates a
 * new GameObject named after the type with T added. IsDestroyed is true whenever nothing is
 * cached.
 */
using UnityEngine;
using UnionAssets.FLE;

public abstract class SAC_Singleton<T> : EventDispatcher where T : MonoBehaviour {
	private static T _instance;
	
	public static T instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if(_instance == null) {
					_instance = new GameObject().AddComponent<T>();
					_instance.gameObject.name = _instance.GetType().Name;
				}
			}
			return _instance;
		} 
	}

	public static bool IsDestroyed {
		get {
			if(_instance == null) {
				return true;
			} else {
				return false;
			}
		}
	}

}
