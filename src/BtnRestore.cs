using UnityEngine;
using LitJson;

public class BtnRestore : MonoBehaviour {
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () {
        
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update () {
        
    }

    /// <summary>
    /// Raises the mouse up event.
    /// </summary>
    void OnMouseUp () {

        // The restore request goes to the native plugin on every platform.
        Debug.Log("RESTORE");

        Debug.Log("RESTORE ANDROID!!");
        NativeMethod.startRestore();

    }
}
