/*
 * Reusable popup with one or two buttons. Each Init method activates the popup, positions the
 * buttons, sets the message and stores the given callbacks, then replaces the click listeners so
 * repeated opens do not stack handlers. Clicks run the stored OnAccept delegate; ClosePopup only
 * deactivates the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPopup : MonoBehaviour
{

    public Text popupText;
    public int index;

    /// <summary>
    /// button01 and button02 form the two-button layout; button03 is shown alone in the one-button
    /// layout.
    /// </summary>
    public Button button01;
    public Button button02;
    public Button button03;

    /// <summary>
    /// Set by the Init methods; a click before any Init, or with a null callback, throws when the
    /// delegate is invoked.
    /// </summary>
    private OnAccept onAccept01;
    private OnAccept onAccept02;
    private OnAccept onAccept03;

    // Use this for initialization
    void Start ()
    {
		Debug.Log ("@ShopPopup::::Start");
    }

    // Update is called once per frame
    void Update ()
    {

    }

    public void InitTwoButtonPopup (string message, OnAccept callback, OnAccept callback02, string button01Text, string button02Text)
    {

		Debug.Log ("@ShopPopup::::InitTwoButtonPopup");
		Debug.Log ("@ShopPopup::::callback::::::::"+callback);
		Debug.Log ("@ShopPopup::::callback02::::::::"+callback02);

        gameObject.SetActive(true);

        SetTwoButtonPosition ();

        popupText.text = message;
        index = index;
        onAccept01 = callback;
        onAccept02 = callback02;


        //イベント登録
        button01.onClick.RemoveAllListeners ();
        // RemoveAllListeners just before clears runtime listeners, so each open leaves one handler
        // on the button.
        button01.onClick.AddListener (()=>{
            ClickButton01 ();
        }); 

        //イベント登録
        button02.onClick.RemoveAllListeners ();
        button02.onClick.AddListener (()=>{
            ClickButton02 ();
        }); 
    }

    // onAccept01
    public void ClickButton01()
    {
		Debug.Log ("@ShopPopup::::ClickButton01");
        onAccept01 ();
    }

    // onAccept02
    public void ClickButton02()
    {
		Debug.Log ("@ShopPopup::::ClickButton02");
        onAccept02 ();
    }

    public void ClosePopup()
    {
		Debug.Log ("@ShopPopup::::ClosePopup");
        gameObject.SetActive(false);
    }


    public void InitOnePopup (string message, OnAccept callback, string button01Text)
    {

		Debug.Log ("@ShopPopup::::InitOnePopup");

        gameObject.SetActive(true);

        SetOneButtonPosition ();

        popupText.text = message;
        onAccept01 = callback;

        //イベント登録
        button01.onClick.RemoveAllListeners ();
        button01.onClick.AddListener (()=>{
            ClickButton01 ();
        }); 
    }

    public void SetTwoButtonPosition (){

		Debug.Log ("@ShopPopup::::SetTwoButtonPosition");
        button03.gameObject.SetActive (false);

        button01.gameObject.SetActive (true);
        // The two buttons mirror each other 60 units either side of centre.
        button01.transform.localPosition = new Vector3 (60, -35, 0);

        button02.gameObject.SetActive (true);
        button02.transform.localPosition = new Vector3 (-60, -35, 0);

    }

    public void SetOneButtonPosition(){

		Debug.Log ("@ShopPopup::::SetOneButtonPosition");
        button03.gameObject.SetActive (true);
        // The single button is centred horizontally.
        button03.transform.localPosition = new Vector3 (0, -35, 0);
        button01.gameObject.SetActive (false);
        button02.gameObject.SetActive (false);

    }


    /// <summary>
    /// Callback type with no arguments and no result, used for every button.
    /// </summary>
    public delegate void OnAccept ();
}
