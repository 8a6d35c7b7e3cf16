/*
 * Shows the user's UUID, read from a new Me object, in a text label when the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointDetailScene : MonoBehaviour
{

    public Text uuid;

    // Use this for initialization
    void Start ()
    {

        Me me = new Me ();
        uuid.text = me.getUuId ();
    }
}
