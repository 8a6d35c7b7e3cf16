/*
 * Downloads a character sprite and a product's voice clips as asset bundles, then plays the next
 * voice line with a shake animation on each tap. Start works out the product ID and the saved
 * voice position, shows a loading prefab and starts checkDownLoad. OnRequestDidFinished queues one
 * bundle per voice and starts startDownLoadAssets, which fetches the bundles one at a time. The
 * callbacks count finished bundles and raise isAssetBundleDownLoad, which unlocks the sprite setup
 * and tap playback.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using DataUtils;
public class KabedonScene : MonoBehaviour {
    HttpWrapper httpWrapper;
    /// <summary>
    /// Set once needAssetBundleCount reaches zero; it gates playback in Update and the sprite setup
    /// in checkDownLoad.
    /// </summary>
    bool isAssetBundleDownLoad;
    int totalNeedAssetBundleCount;
    /// <summary>
    /// Bundles still outstanding, decremented by the callbacks or directly when getAssetBundle
    /// returns a bundle at once.
    /// </summary>
    int needAssetBundleCount;
    string selectedProductId;
    TProductVoice[] productVoices;
    AudioClip[] audioClips;

	AssetBundleDownload abd;
    GameObject loadingPrefab;
    AudioSource audioSource;
    Animator tapButtonAnimator;
    bool isDownLoading;
    
    List<DownLoadAssetsBundle> downLoadAssets;
    
    /// <summary>
    /// Index into productVoices of the next line, saved per product under NowWordsId plus the
    /// product ID.
    /// </summary>
    int nowPlayingVoice;
	
	void Start () {
		//アセットバンドル格納用リスト
		downLoadAssets = new List<DownLoadAssetsBundle>();
        //ボタン押した時にアニメーションさせるタップボタンのアニメーター
        tapButtonAnimator = GameObject.Find("TapButton").GetComponent<Animator>();
        //音を再生するコンポーネント
        audioSource = gameObject.GetComponent<AudioSource>();
        //プレハブのダウンロード状態
        totalNeedAssetBundleCount = 0;
        //ボイス選択後に表示する商品ID
		selectedProductId = "1";
        //再生するボイス位置
        nowPlayingVoice = 0;
        //選んだ商品IDを保存してるので引っ張ってくる
        if(PlayerPrefs.HasKey("selectedProductId" + GameConfig.SelectCharaiD)){
        	selectedProductId = PlayerPrefs.GetString("selectedProductId" + GameConfig.SelectCharaiD);
        }else{
			// With no saved choice, each character gets its own block of four products; for
			// example, SelectCharaiD 2 gives 1 + 4 * 1 = 5.
			int nowSelectedProductId = int.Parse(selectedProductId) + 4 * (GameConfig.SelectCharaiD - 1);
			selectedProductId = nowSelectedProductId.ToString();
        }
        
        Debug.Log("selectedProductId:::::" + selectedProductId);
        
        nowPlayingVoice = PlayerPrefs.GetInt("NowWordsId" + selectedProductId, 0);
        
        Debug.Log("nowPlayingVoice:::::" + nowPlayingVoice);
        
        //ローディング表示
        Loading loading = new Loading();
        loadingPrefab = loading.viewRandomLoadingPrefab();
        
		abd = GetComponent<AssetBundleDownload>();
        //ダウンロードチェック開始
        StartCoroutine("checkDownLoad",1f);
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			if(isAssetBundleDownLoad == true){
	        	playVoice();
			}
    	}
    	
    	// Stops the tap button animation whenever no clip is playing.
    	if(audioSource.isPlaying == false){
			tapButtonAnimator.SetBool("isTapButton", false);    	
    	}
    	
	}

    //ボイスを流す
	void playVoice(){
		// A tap while a clip is playing does nothing, so lines never overlap or get skipped.
		if(audioSource.isPlaying == false){
        	int nowPlayingVoiceBefore = nowPlayingVoice;
        	Debug.Log("nowPlayingVoice:::" + nowPlayingVoice);
        	
			//カベドン動く
			StartCoroutine("Shake");
			tapButtonAnimator.SetBool("isTapButton", true);    	
			
			//音再生
			AssetBundle bundle = abd.getAssetBundle("/res/" + GameConfig.VoiceFileDir + "/" + productVoices[nowPlayingVoiceBefore].file_name, int.Parse(productVoices[nowPlayingVoiceBefore].bundle_version),assetDownLoadCallBack);
			#pragma warning disable 618
			AudioClip clip = bundle.mainAsset as AudioClip;
			#pragma warning restore 618
			audioSource.clip = clip;
			audioSource.volume = 1f;
			audioSource.Play();
			
			PlayerPrefs.SetInt(productVoices[nowPlayingVoiceBefore].file_name , 1);
			
			
			nowPlayingVoice++;
			
			PlayerPrefs.SetInt("NowWordsId" + selectedProductId ,nowPlayingVoice);
			
			// Wraps to the start after the last line. With 3 voices, index 2 becomes 3 and then 0,
			// and the wrapped value is what stays saved.
			if(nowPlayingVoice > productVoices.Length - 1){
				nowPlayingVoice = 0;
			}
			
			PlayerPrefs.SetInt("NowWordsId" + selectedProductId ,nowPlayingVoice);
		}
	}
	
	//ダウンロードチェック
    public IEnumerator checkDownLoad(){
		// The character bundle is queued first with fixed version 1, which is the same version
		// setCharactorSprite requests.
		DownLoadAssetsBundle charaDownLoadAssetsBundle = new DownLoadAssetsBundle();
		charaDownLoadAssetsBundle.url = "/res/" + GameConfig.AssetBundleDir + "/kabedon_" + selectedProductId;
		charaDownLoadAssetsBundle.bundle_version = "1";
		downLoadAssets.Add(charaDownLoadAssetsBundle);

    	Config config = new Config();
        httpWrapper = GameObject.Find("Controller").GetComponent<HttpWrapper>();
        httpWrapper.GET(config.getSiteUrl() + "/" + GameConfig.ApiFileDir + "/t_product_voice.php?product_id=" + selectedProductId,OnRequestDidFinished);

        // Polls once per frame until every queued bundle has been counted as done.
        while(isAssetBundleDownLoad == false){
        	yield return null;
        }
        
        setCharactorSprite();
        yield return null;
    }
    
    //キャラ画像設定
    void setCharactorSprite(){
		// Runs only after all downloads finish; the loading prefab is destroyed once both
		// renderers have the sprite.
		AssetBundle bundle = abd.getAssetBundle("/res/" + GameConfig.AssetBundleDir + "/kabedon_" + selectedProductId, 1,assetCharaDownLoadCallBack);
		Sprite sprite  = bundle.Load(bundle.mainAsset.name, typeof(Sprite)) as Sprite;

		SpriteRenderer charaRenderer = GameObject.Find("Charactor").GetComponent<SpriteRenderer>();
		SpriteRenderer charaRenderer2 = GameObject.Find("Charactor2").GetComponent<SpriteRenderer>();
		
		charaRenderer.sprite = sprite;
		charaRenderer2.sprite = sprite;
		
		Destroy(loadingPrefab);
    }
    
    //キャラのダウンロード完了
	public void assetCharaDownLoadCallBack(bool status, WWW www){
		isDownLoading = false;

		needAssetBundleCount--;
	}
    
    //リクエスト完了後
    void OnRequestDidFinished(bool status, WWW www){
    	if(status == false){
			ErrorPopUp errorPopUp = new ErrorPopUp();
			errorPopUp.viewSocketErrorPrefab();
			return;
		}
    	productVoices = JsonMapper.ToObject<TProductVoice[]>(www.text);
		// A position saved when the list was longer starts again from the first line.
		if(nowPlayingVoice > productVoices.Length - 1){
			nowPlayingVoice = 0;
		}

		for(int i = 0; i < productVoices.Length; i++){
			DownLoadAssetsBundle downLoadAssetsBundle = new DownLoadAssetsBundle();
			downLoadAssetsBundle.url = "/res/" + GameConfig.VoiceFileDir + "/" + productVoices[i].file_name;
			downLoadAssetsBundle.bundle_version = productVoices[i].bundle_version;
			downLoadAssets.Add(downLoadAssetsBundle);	
		}
		
		//ダウンロード
		StartCoroutine("startDownLoadAssets");
	}
	
	public IEnumerator startDownLoadAssets(){
    	// Both counters are set to the full queue size, so the character bundle counts as one of
    	// them.
    	needAssetBundleCount = downLoadAssets.Count;
		totalNeedAssetBundleCount = downLoadAssets.Count;
    	foreach(DownLoadAssetsBundle downLoadAssetsBundle in downLoadAssets){
    		isDownLoading = true;
			AssetBundle bundle = abd.getAssetBundle(downLoadAssetsBundle.url, int.Parse(downLoadAssetsBundle.bundle_version),assetDownLoadCallBack);
			// A non-null return is counted at once, and isDownLoading is cleared so the wait loop
			// below is skipped.
			if(bundle != null){
				isDownLoading = false;
				needAssetBundleCount--;
				if(needAssetBundleCount <= 0){
					isAssetBundleDownLoad = true;
				}
			}
			
			while(isDownLoading == true){
				Slider slider = loadingPrefab.transform.Find("LoadingBar").FindChild("Slider").GetComponent<Slider>();
				slider.value = abd.getProgress();
				// Shows the 1-based position of the bundle in flight; for example, 5 total with 5
				// still needed gives (1/5).
				int now_count = totalNeedAssetBundleCount - needAssetBundleCount + 1;
				Text text = loadingPrefab.transform.Find("LoadingBar").FindChild("LoadingValue").GetComponent<Text>();
				text.text = "(" + now_count + "/" + totalNeedAssetBundleCount + ")";
				
		        yield return null;
			}
		}
		
        yield return null;		
	}
	
	//通信終了後
	public void assetDownLoadCallBack(bool status, WWW www){
		// Cleared before the status check so the download loop moves on; a failed bundle shows an
		// error and is not counted.
		isDownLoading = false;
		if(status == false){
			ErrorPopUp errorPopUp = new ErrorPopUp();
			errorPopUp.viewSocketErrorPrefab();
			return;
		}
		
		needAssetBundleCount--;
		if(needAssetBundleCount <= 0){
			isAssetBundleDownLoad = true;
		}
	}
    
    //カベドン揺らす
	IEnumerator Shake (){
		Animator kabedonAnimator = GameObject.Find("Kabedon").GetComponent<Animator>();
		// CharactorAnime.OnAnimetionDidFinish sets this flag back to false.
		kabedonAnimator.SetBool("isKabedon", true);

		Vib.Vibrate(10);
		yield return null;
	}
}
