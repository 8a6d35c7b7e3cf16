/*
 * Pages through ad campaigns from the server and builds one list row per campaign. InitAdsList
 * resets to page 1 and requests it; LoadMore requests the next page only if the last reply
 * reported next_page 1. Each reply is parsed field by field into AdsObjectData, appended to
 * listAdsObj and instantiated as an AdsObject under gridParent, and the scroll content height is
 * recomputed from the total count. HideAdsList destroys the rows but keeps the load-more object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

public class ShopAdsController : MonoBehaviour
{
    /// <summary>
    /// Page size, sent as limit in each request.
    /// </summary>
    private const int totalInPage = 10;
    /// <summary>
    /// Sent as platform_id in every request.
    /// </summary>
    private int platform = 3;

    public Transform gridParent;

    public RectTransform scrollContents;

    public GameObject loadMoreObj;

    public List<AdsObjectData> listAdsObj = new List<AdsObjectData>();

    private int currentPage;

    private HttpWrapper httpWrapper;

    /// <summary>
    /// Holds the server's next_page value; 1 means more pages exist.
    /// </summary>
    private int isNextPage;

    private GameObject adsPrefab;

    // Use this for initialization
    void Awake ()
    {
        currentPage = 1;
        // The row prefab is loaded once from Resources and reused for every row.
        adsPrefab = Resources.Load ("AdsObject") as GameObject;
    }

    void Start(){
    
    }

    // Update is called once per frame
    void Update ()
    {
    }

    public void InitAdsList () {
        currentPage = 1;
        scrollContents.transform.localPosition = Vector3.zero;
        // Only the data list is cleared here; existing row objects are removed by HideAdsList.
        listAdsObj = new List<AdsObjectData>();

        gameObject.SetActive (true);
        GetAdsFromServer ();

    }

    public void GetAdsFromServer () {

        Config config = new Config ();
        
        Me me = new Me ();
        httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();

        Debug.Log( config.getPointUrl () + "campaign/getCampaignByPlatform?user_id=" + me.getUserId () + "&platform_id=" + platform + "&limit=" + totalInPage + "&page=" + currentPage);

        // The query carries user id, platform, page size and page number, e.g. limit 10 and page 2
        // for the second page.
        httpWrapper.GET (config.getPointUrl () + "campaign/getCampaignByPlatform?user_id=" + me.getUserId () + "&platform_id=" + platform + "&limit=" + totalInPage + "&page=" + currentPage, this.OnHttpRequestFinished);

    }

    public void LoadMore() {
        // LoadMore
        if (isNextPage == 1) {
            Debug.LogError ("LoadMore");
            currentPage = currentPage + 1;
            GetAdsFromServer ();
        }
    }

    private void OnHttpRequestFinished(bool status, WWW www){
        Debug.Log ("wwww:::::"+www);

        // On failure the error popup is shown and the page goes back, so the next LoadMore asks for
        // the same page again.
        if (status == false) {
            //エラーが発生しました。アプリを起動しなおしてください。
            ErrorPopUp popup = new ErrorPopUp ();
            popup.viewSocketErrorPrefab ();
            currentPage = currentPage - 1;
            
        }else {
            if (www.text != null) {
                Debug.Log (www.text);
                JsonData data = JsonMapper.ToObject (www.text);

                Me me = new Me ();

                // next_page is parsed before the data array; a value that is not integer text
                // makes int.Parse throw and the page is not built.
                isNextPage = int.Parse (data ["next_page"].ToString ());

                if (data ["data"].IsArray) {

                    for (int i = 0; i < data ["data"].Count; i++) {

                        AdsObjectData d = new AdsObjectData ();

                        // Numbers arrive as JSON values and are parsed from their text form, so id
                        // and point must be integer text.
                        d.id = int.Parse (data ["data"] [i] ["id"].ToString ());
                        d.name = data ["data"] [i] ["name"].ToString ();
                        d.icon = data ["data"] [i] ["icon"].ToString ();
                        d.detail = data ["data"] [i] ["detail"].ToString ();
                        d.remark = data ["data"] [i] ["remark"].ToString ();
                        d.location = data ["data"] [i] ["location"].ToString ();

                        // Replaces the list so a campaign without an advertisements array ends up
                        // with an empty one.
                        d.advertisements = new List<Advertisement>();

                        if (data ["data"] [i] ["advertisements"].IsArray) {
                            for (int j = 0; j < data ["data"] [i] ["advertisements"].Count; j++) {
                                Advertisement Adv = new Advertisement ();
                                Adv.id = int.Parse(data ["data"] [i] ["advertisements"][j]["id"].ToString());
                                Adv.name = data ["data"] [i] ["advertisements"][j]["name"].ToString();
                                Adv.point = int.Parse(data ["data"] [i] ["advertisements"][j]["point"].ToString());

                                d.advertisements.Add (Adv);
                            }
                        }

                        // Rows are appended across pages, so listAdsObj holds every campaign
                        // loaded since InitAdsList.
                        listAdsObj.Add (d);
                        GameObject obj = CreateAdsGameObject (d);
                        // Names use the running count padded to two digits, e.g. the third row
                        // becomes "03_adsObject".
                        obj.name = listAdsObj.Count.ToString ("00") + "_adsObject";
                    }

                }

                Vector3 _delta = scrollContents.sizeDelta;
                // Content height is 200 per row plus 100 when the load-more object shows; e.g. 15
                // rows with a next page give 3000 + 100 = 3100.
                _delta.y = listAdsObj.Count * 200;
                // Moved to the end so it sits after the newly added rows.
                loadMoreObj.transform.SetAsLastSibling ();

                if (isNextPage == 1) {
                    loadMoreObj.SetActive (true);
                    _delta.y = _delta.y + 100;
                } else {
                    loadMoreObj.SetActive (false);
                }

                scrollContents.sizeDelta = _delta;

            }
        }
    }


    public GameObject CreateAdsGameObject(AdsObjectData data){
        GameObject prefab = Instantiate (adsPrefab) as GameObject;
        // Assigning parent directly keeps the world position; scale is then reset to 1.
        prefab.transform.parent = gridParent;
        prefab.transform.localScale = Vector3.one;

        AdsObject adObj = prefab.GetComponent<AdsObject> ();
        adObj.InitViewObject (data);
        return prefab;
    }

    public void HideAdsList () {
        for (int i = gridParent.childCount - 1; i >= 0; i--) {
            // Walks backwards and spares the child named LoadMore so it can be shown again for the
            // next list.
            if(gridParent.GetChild(i).gameObject.name != "LoadMore"){
                Destroy(gridParent.GetChild(i).gameObject);
            }
        }
        gameObject.SetActive (false);
    }
}
