/*
 * Builds the area selection list for the selected character. Start shows a loading screen and runs
 * checkDownLoad, which requests the product list. OnRequestDidFinished parses that list and queues
 * one thumbnail bundle per product. startDownLoadAssets then fetches those bundles one at a time,
 * counting needAssetBundleCount down through assetDownLoadCallBack or immediate hits, and sets
 * isAssetBundleDownLoad when it reaches zero. checkDownLoad polls that flag every frame, and once
 * it is set, setScrollView stacks one button per product and removes the loading screen. Tapping a
 * button loads the prologue for an unlocked product and the shop otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;


public class AreaSelectScrollView : MonoBehaviour {
	public int numButtons = 1;
	public GameObject ScrollContents;		//スクロールビューのコンテンツ
	public GameObject Grid;					//Gridの親
	public GameObject ButtonPrefab;			//生成するボタンのPrefab	
	private HttpWrapper httpWrapper;		//通信用クラス

	private int totalNeedAssetBundleCount;	//ダウンロード中のファイル全数
	private int needAssetBundleCount;		//ダウンロード中のファイル数
	private bool isAssetBundleDownLoad;

	private TProduct[] products;			//product情報
	private GameObject loadingPrefab;		//ロード中の画像

	private List<DownLoadAssetsBundle> downLoadAssets;	//ダウンロードするアセットリスト


	private AssetBundleDownload abd; //アセットバンドル取得用
	/// <summary>
	/// True while the current bundle is being fetched; startDownLoadAssets waits on it before
	/// moving to the next item.
	/// </summary>
	private bool isDownLoading;

	// スクロールビュー初期化
	void Start () {
		//初期化
		abd = this.GetComponent<AssetBundleDownload>();

		downLoadAssets = new List<DownLoadAssetsBundle>();
		totalNeedAssetBundleCount = 0;
		Loading loading = new Loading ();
		loadingPrefab = loading.viewRandomLoadingPrefab ();

		//DLしてきたアセットバンドルをもとにボタンを作成
		StartCoroutine ("checkDownLoad",1.0f);
	}

	void Update () {
	}

	// スクロールビューボタン生成
	private void setScrollView(){
		float beforeHeight = 0f;
		for( int i = 0 ; i < numButtons ; ++i )
		{
			string onOff="_off";
			// A product counts as unlocked when item_kind is "1" or PlayerPrefs holds its
			// identity_product key. The suffix picks the _on or _off thumbnail and matches the
			// name queued in OnRequestDidFinished, so the same bundle that was just fetched is
			// requested.
			if(products[i].item_kind.CompareTo("1")==0 ||
			   PlayerPrefs.HasKey(products[i].identity_product)==true){
				onOff="_on";
			}

			AssetBundle assetBundle = abd.getAssetBundle (
				"/res/"+GameConfig.AssetBundleDir+"/" + products [i].thum_image_big+onOff,
				1,
				setThumImageCallBack
				);

			GameObject AreaButtonMain = (GameObject)Instantiate (assetBundle.mainAsset);

			AreaButtonMain.transform.SetParent(Grid.transform);


			RectTransform rt = AreaButtonMain.GetComponent<RectTransform>();
			
			Vector2 a = rt.sizeDelta;
			float height = a.y;
			// Every button is taken to share this height, so the last button's height sizes the
			// content below.
			beforeHeight = height;
			
			// Stacks the buttons downward; with a 120-high prefab, button 2 sits at y = -240.
			rt.localPosition = new Vector2( 0 , -height * i);
			rt.localScale	 = new Vector3(1f,1f,1);
			
			
			int index = i;	//これは必須。抜くと index は i そのものの参照のためおかしなログが出る
			AreaButtonMain.GetComponent<Button>().onClick.AddListener(() => OnTapped(index));
		}
		
		RectTransform child = ScrollContents.GetComponent<RectTransform> ();
		// Content height is one button height times the count, e.g. 120 × 5 = 600, so the view can
		// scroll to the last button; the width is fixed at 502.
		child.sizeDelta = new Vector2 (502, beforeHeight * numButtons);

		// The loading screen made in Start is removed only after every button exists.
		Destroy (loadingPrefab);

	}

	// ランク選択の商品のデータを取り,ボタン作成画像をDL
	public IEnumerator checkDownLoad(){
		//リクエストを作る
		Config config = new Config();
		httpWrapper = GameObject.Find("Controller").GetComponent<HttpWrapper>();
		// The response arrives in OnRequestDidFinished, which fills products and starts the bundle
		// downloads.
		httpWrapper.GET(config.getSiteUrl() + "/" + GameConfig.ApiFileDir + "/t_product.php?chara=" + GameConfig.SelectCharaiD , OnRequestDidFinished);

		
		//ダウンロード終了まで処理を無限ループ
		while(isAssetBundleDownLoad == false ){
			yield return null;
		}
				
		//ボタンを作成
		setScrollView();
		// コルーチン停止
		yield return null;
	}

	// 通信終了
	private void OnRequestDidFinished(bool status, WWW www)
	{
		// On failure only the socket error popup is shown; products stays unset and no downloads
		// are queued.
		if (!status) {
			ErrorPopUp ep = new ErrorPopUp();
			ep.viewSocketErrorPrefab();
			return;
		}
		//JSONをClassにパース
		products = JsonMapper.ToObject<TProduct[]>(www.text);
		//スクロールビューのボタンの数を取得
		numButtons = products.Length;
		
		//ダウンロードリストを作成
		for( int i = 0 ; i < products.Length ; ++i )
		{
			string onOff="_off";
			if(products[i].item_kind.CompareTo("1")==0 ||
			   PlayerPrefs.HasKey(products[i].identity_product)==true){
				onOff="_on";
			}
			DownLoadAssetsBundle daa = new DownLoadAssetsBundle();
			// This is the same path that setScrollView builds, so the bundles fetched now are the
			// ones the buttons ask for.
			daa.url  = "/res/"+GameConfig.AssetBundleDir+"/"+ products [i].thum_image_big+onOff;
			// Kept as text; startDownLoadAssets converts it with int.Parse, which throws on a
			// non-numeric value.
			daa.bundle_version = products [i].bundle_version;
			downLoadAssets.Add(daa);
		}

		//ダウンロード開始
		StartCoroutine("startDownLoadAssets");
	}

	//ダウンロード開始
	public IEnumerator startDownLoadAssets() {

		// Both counters start at the queue length. needAssetBundleCount drops by one per finished
		// bundle, and the total stays fixed for the progress label.
		needAssetBundleCount = downLoadAssets.Count;
		totalNeedAssetBundleCount = downLoadAssets.Count;

		// Bundles are fetched strictly one after another, because the inner loop does not move on
		// until isDownLoading is cleared.
		foreach( DownLoadAssetsBundle item in downLoadAssets ){
			isDownLoading = true;

			//load中でない場合はすぐreturnしてくるこんな感じ
			AssetBundle bundle  = abd.getAssetBundle(
				item.url,
				int.Parse(item.bundle_version),
				assetDownLoadCallBack
				);
			
			//すでに取得してあるフラグ
			if(bundle != null){
				isDownLoading = false;
				needAssetBundleCount = needAssetBundleCount - 1 ;
				//カウント減らす
				if( needAssetBundleCount <= 0 ) {
					isAssetBundleDownLoad = true;
				}
			}
			
			//ダウンロード状況取得
			while( isDownLoading ) {
				Slider slider = loadingPrefab.transform.Find("LoadingBar").FindChild("Slider").GetComponent<Slider>();
				slider.value = abd.getProgress();
                                
				// The shown index is one-based: with 5 in total and 3 still needed, the label
				// reads (3/5).
				int now_count = totalNeedAssetBundleCount - needAssetBundleCount + 1 ;
				
				Text textval = loadingPrefab.transform.Find("LoadingBar").FindChild("LoadingValue").GetComponent<Text>();
				textval.text = "("+now_count+"/" + totalNeedAssetBundleCount + ")";
				yield return null;
			}
		}
		//ダウンロードするものがない場合
		if( needAssetBundleCount <= 0 ) {
			isAssetBundleDownLoad = true;
		}
		yield return null;
	}
		 
	//ダウンロードアセットバンドルデフォルトコールバック
	public void assetDownLoadCallBack( bool status , WWW www ){
		
		//取得出来なかったらエラーを出す
		isDownLoading = false;

		if (!status) {
			ErrorPopUp ep = new ErrorPopUp();
			ep.viewSocketErrorPrefab();
			return;
		}
		
		needAssetBundleCount = needAssetBundleCount - 1 ;
		//カウント減らす
		if( needAssetBundleCount <= 0 ) {
			isAssetBundleDownLoad = true;
		}
	}
		 
	//スクロールビューボタンアセットバンドル　コールバック
	public void setThumImageCallBack( bool status , WWW www ){

		if (!status) {
			ErrorPopUp ep = new ErrorPopUp();
			ep.viewSocketErrorPrefab();
			return;
		}	
	}
		 
	//モード選択ボタンコールバック
	public void OnTapped(int index)
	{
		// The key includes the character id, so each character keeps its own selected product.
		string prefKey = "selectedProductId" + GameConfig.SelectCharaiD;
		string item_kind = products [index].item_kind;
		// This is the same unlocked test used to choose the _on thumbnails.
		if (item_kind.CompareTo("1")==0 ||
		   PlayerPrefs.HasKey (products [index].identity_product)==true) {
			PlayerPrefs.SetString (prefKey, products [index].product_id);
			Loading loading = new Loading ();
			loadingPrefab = loading.viewRandomLoadingPrefab ();
			Application.LoadLevelAsync ("PrologueScene");
		} else {
			Loading loading = new Loading ();
			loadingPrefab = loading.viewRandomLoadingPrefab ();
			Application.LoadLevelAsync ("ShopScene");		
		}
	}
}
