/*
 * Fills a detail card for one ad campaign from AdsObjectData and lays it out vertically to fit its
 * text. InitAdsDetailObject fills the fixed labels, starts the icon download, then runs SetDetail,
 * SetNotice and SetBgSize in that order, because each step reads positions or sizes the one before
 * it set. The final background height is stored in contentSize, which the caller reads right after
 * init to size its scroll area. OpenAppStore opens the campaign location with the user id
 * appended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class AdsDetailObject : MonoBehaviour
{
    public Text nameText;
    public Text advertisementText;
    public Text pointText;
    public Text detailText;
    public Text remarkText;
    public RawImage iconImg;

    public AdsObjectData adsData;

    public Transform noticeTrans;

    public RectTransform installBtnBottom;
    public RectTransform bgRectTrans;

    /// <summary>
    /// Background height set by SetBgSize; stays 0 until InitAdsDetailObject has run.
    /// </summary>
    public float contentSize;

    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {

    }

    public void InitAdsDetailObject(AdsObjectData data){
        adsData = data;

        // Names over 10 characters keep their first 10 plus "...", so a 14-character name shows 10
        // characters and an ellipsis; a null name throws here.
        if (adsData.name.Length > 10) {
            nameText.text = adsData.name.Substring (0, 10) + "...";
        } else {
            nameText.text = adsData.name;
        }

        // Only the first advertisement's points are shown; an empty advertisements list makes this
        // index throw, and the rest of the setup does not run.
        pointText.text = adsData.advertisements [0].point.ToString () + "pt";
        StartCoroutine (LoadIcon(adsData.icon));
        SetDetail ();
        SetNotice ();
        SetBgSize ();
    }

    public void SetDetail () {

        detailText.text = adsData.remark;
        // preferredHeight is the height the text needs for its content at its current width, so
        // the rect grows to fit the remark instead of clipping it.
        float preferredHeight = detailText.preferredHeight;
        var _size = detailText.rectTransform.sizeDelta;
        _size.y = preferredHeight;
        detailText.rectTransform.sizeDelta = _size;

    }

    public void SetNotice () {

        var pos = noticeTrans.transform.localPosition;
        // The notice goes 70 below the detail text's y minus the height SetDetail just gave it;
        // e.g. y -200 and height 150 put the notice at -200 - 150 - 70 = -420.
        pos.y = detailText.transform.localPosition.y - detailText.rectTransform.sizeDelta.y -70;
        noticeTrans.transform.localPosition = pos;


        advertisementText.text = adsData.advertisements[0].name;
        remarkText.text = adsData.detail;
        float preferredHeight = remarkText.preferredHeight;
        var _size = remarkText.rectTransform.sizeDelta;
        _size.y = preferredHeight;
        remarkText.rectTransform.sizeDelta = _size;

        var _pos = installBtnBottom.transform.localPosition;
        // The install button is pushed below the remark text the same way, so SetBgSize can
        // measure the whole content from it.
        _pos.y = remarkText.transform.localPosition.y - remarkText.rectTransform.sizeDelta.y -70;
        installBtnBottom.transform.localPosition = _pos;

    }

    public void SetBgSize () {

        // Converts the button's world position into this object's local space, so its distance
        // from this object's origin can be measured.
        var pos = transform.InverseTransformPoint(installBtnBottom.transform.position);

        var _size = bgRectTrans.sizeDelta;
        // Height = the button's distance below the origin plus the background's own y plus 70 of
        // margin; e.g. a button at -900 and a background at 20 give 990.
        _size.y = Mathf.Abs(pos.y) + bgRectTrans.localPosition.y + 70;
        bgRectTrans.sizeDelta = _size;

        contentSize = _size.y;
    }


    public IEnumerator LoadIcon(string url){
        WWW www = new WWW (url);
        yield return www;
        if (www.error != null) {
            // On error the icon download is retried after a few seconds.
            yield return new WaitForSeconds (3f);
            // The retry uses adsData.icon rather than the url argument, and repeats every 3
            // seconds with no limit until a download succeeds.
            StartCoroutine (LoadIcon (adsData.icon));
        } else {
            iconImg.texture = www.texture;
        }
    }

    public void OpenAppStore()
    {
        string url = adsData.location;

        Me me = new Me ();
        // The user id is appended straight onto location with no separator, so location must
        // already end where the id belongs.
        url = url + me.getUserId ();
        
        Debug.LogError (url);
        Application.OpenURL (url);
        
    }
}
