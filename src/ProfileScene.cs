/*
 * Shows the selected character's profile image and global menu, both loaded from asset bundles,
 * behind a loading overlay. Start sets two outstanding bundles and starts two coroutines:
 * setLoading drives the progress bar, and setCharactorSprite loads the profile sprite. Once the
 * sprite is in place, setGMenu loads and instantiates the menu. Each load either returns a cached
 * bundle at once or finishes in its download callback, and both paths lower needAssetBundleCount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProfileScene : MonoBehaviour {

    public GameObject Bgm;


    private HttpWrapper httpWrapper;
    private bool isAssetBundleDownLoad;
    private System.Collections.Generic.List<DownLoadAssetsBundle> downLoadAssets;
    private int totalNeedAssetBundleCount;
    private int needAssetBundleCount;
    private GameObject loadingPrefab;
    private  AssetBundleDownload abd;

    private TProductVoice[] productVoices;

    private bool isDownLoading;

    public GameObject GMenu;

    // Use this for initialization
    void Start () {

        Debug.Log("MemorialScrollView GameConfig.SelectCharaiD::::::" + GameConfig.SelectCharaiD);

        downLoadAssets = new System.Collections.Generic.List<DownLoadAssetsBundle>();

        // Two bundles are expected: the profile sprite and the global menu.
        totalNeedAssetBundleCount = 2;
        needAssetBundleCount = 2;

        var loading = new Loading();
        loadingPrefab = loading.viewRandomLoadingPrefab();

        abd = GetComponent<AssetBundleDownload>();

        StartCoroutine("setLoading", 1f);
        StartCoroutine("setCharactorSprite", 1f);

    }
	
	// Update is called once per frame
	void Update () {

        // Checked every frame, so the overlay goes as soon as either condition holds.
        if ( !isDownLoading || needAssetBundleCount <= 0) {

            Destroy(loadingPrefab);
        }
    }



    private void setCharactorSprite () {

        isDownLoading = true;

        var bundle = abd.getAssetBundle("/res/" + GameConfig.AssetBundleDir + "/" + GameConfig.SelectCharaiD + "_profile" , 1 , new AssetBundleDownload.OnComplete(assetCharaDownLoadCallBack));

        // Unity objects convert to bool, so this is false when no bundle came back, and the
        // callback sets the sprite instead.
        if(bundle) {
            needAssetBundleCount--;
            var sprite = bundle.Load(bundle.mainAsset.name, typeof(Sprite)) as Sprite;
                            
            // The target is a SpriteRenderer on a scene object named ToSceneImage, not a UI Image.
            var imageTarget = GameObject.Find("ToSceneImage").GetComponent<SpriteRenderer> ();
            imageTarget.sprite = sprite;

            StartCoroutine("setGMenu", 1f);    
        }
    }


    public void assetCharaDownLoadCallBack(bool status , WWW www) {

        if (!status) {
            var e = new ErrorPopUp ();
            e.viewSocketErrorPrefab();
            return;
        }

        needAssetBundleCount--;

        var sprite = www.assetBundle.Load(www.assetBundle.mainAsset.name, typeof(Sprite)) as Sprite;
        
                
        var imageTarget = GameObject.Find("ToSceneImage").GetComponent<SpriteRenderer> ();
        imageTarget.sprite = sprite;

        StartCoroutine("setGMenu", 1f);

    }

    private void setGMenu () {

        var bundle = abd.getAssetBundle("/res/" + GameConfig.AssetBundleDir + "/" + GameConfig.SelectCharaiD + "_GrobalMenu" , 1 , new AssetBundleDownload.OnComplete(assetGMenuDownLoadCallBack));

        if(bundle) {
            needAssetBundleCount--;

            // The menu prefab is the bundle's main asset; the instance is kept in GMenu.
            GMenu = Instantiate(bundle.mainAsset) as GameObject;
        }else {
            isDownLoading = true;
        }

    }

    public void assetGMenuDownLoadCallBack(bool status , WWW www) {

        if (!status) {
            var e = new ErrorPopUp ();
            e.viewSocketErrorPrefab();
            return;
        }

        needAssetBundleCount--;

        // After the download finishes, the same bundle is requested again to get it as a bundle
        // and instantiate the menu.
        var bundle = abd.getAssetBundle("/res/" + GameConfig.AssetBundleDir + "/" + GameConfig.SelectCharaiD + "_GrobalMenu" , 1 , new AssetBundleDownload.OnComplete(assetGMenuDownLoadCallBack));

        if(bundle) {
            needAssetBundleCount--;

            GMenu = Instantiate(bundle.mainAsset) as GameObject;
        }
    }




    public IEnumerator setLoading() {

        while (needAssetBundleCount > 0) {

                    Debug.Log("getProgress::::" + abd.getProgress());
                    loadingPrefab.transform.Find("LoadingBar").FindChild("Slider").GetComponent<Slider>().value = abd.getProgress();

                    // With 2 in total and 1 still needed, this shows "(2/2)".
                    int now_count = totalNeedAssetBundleCount - needAssetBundleCount + 1;
                    loadingPrefab.transform.Find("LoadingBar").FindChild("LoadingValue").GetComponent<Text>().text = "(" + now_count + "/" + totalNeedAssetBundleCount + ")";

                    yield return null;
        }

    }
}
