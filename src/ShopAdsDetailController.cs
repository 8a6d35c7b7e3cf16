/*
 * Shows the detail view for one campaign: it resets the scroll, activates itself, instantiates the
 * detail prefab under gridDetailParent and lets AdsDetailObject lay it out. The scroll content
 * height is then copied from contentSize, which InitAdsDetailObject sets before returning.
 * HideAdsDetail destroys every child and deactivates the view.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ShopAdsDetailController : MonoBehaviour
{
    //　タブの入る場所
    public Transform gridDetailParent;

    private GameObject adsDetailPrefab;

    public RectTransform scrollContents;

    private void Awake()
    {
        adsDetailPrefab = Resources.Load ("AdsDetailObject") as GameObject;
    }

    // Use this for initialization
    void Start ()
    {
        
    }
    
    public void CreateAdsDetailGameObject(AdsObjectData data){
        scrollContents.transform.localPosition = Vector3.zero;
        gameObject.SetActive (true);
        GameObject prefab = Instantiate (adsDetailPrefab) as GameObject;
        // Assigning parent directly keeps the world position, so scale is reset to 1 on the next
        // line.
        prefab.transform.parent = gridDetailParent;
        prefab.transform.localScale = Vector3.one;
        AdsDetailObject adsObj = prefab.GetComponent<AdsDetailObject> ();
        adsObj.InitAdsDetailObject (data);

        Vector3 _delta = scrollContents.sizeDelta;
        _delta.y = adsObj.contentSize;
        scrollContents.sizeDelta = _delta;

    }

    public void HideAdsDetail () {
        for (int i = gridDetailParent.childCount - 1; i >= 0; i--) {
            // Removes all children, so each opening starts from an empty grid.
            Destroy(gridDetailParent.GetChild(i).gameObject);
        }
        gameObject.SetActive (false);
    }

}
