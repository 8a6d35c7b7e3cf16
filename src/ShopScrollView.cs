/*
 * Builds the shop list for the selected character. On Start it fetches the product list from the
 * server, downloads every thumbnail and voice asset bundle one at a time while driving the loading
 * bar, then creates one row per product and wires its buttons. Ownership lives in PlayerPrefs
 * under each product's identity_product; purchases, restores, tweets and point redemptions all set
 * that key, then call SetPurchasedButton to restyle the row. The static iOS store callbacks reach
 * this component through the GameObject named ShopScrollView, and the isRestore pref decides
 * whether a finished transaction counts as a restore or a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic; 

public class ShopScrollView :  MonoBehaviour {

	public ShopPopup shopPopup;
	
	public GameObject ScrollContents;
	public GameObject Grid;
	public GameObject ButtonPrefab;

	public Sprite PurchasedSprite;
	public Sprite PurchaseTwitterSprite;

	public GameObject PurchaseSuccesss;
	public GameObject ReStoreSuccesss;

	/// <summary>
	/// Row count for setScrollView; overwritten with products.Length once the product list arrives.
	/// </summary>
	public int numButtons = 1;
	
	private HttpWrapper httpWrapper;
	/// <summary>
	/// Number of bundles queued, used as the denominator of the loading counter.
	/// </summary>
	private int totalNeedAssetBundleCount;
	/// <summary>
	/// Bundles still outstanding; reaching zero sets isAssetBundleDownLoad.
	/// </summary>
	private int needAssetBundleCount;
	/// <summary>
	/// Gate polled every frame by checkDownLoad; the list is built only after this turns true.
	/// </summary>
	private bool isAssetBundleDownLoad;
	/// <summary>
	/// Parsed server product list; row indexes, button listeners and indexBuy all index into it.
	/// </summary>
	private TProduct[] products;
	private GameObject loadingPrefab;

	private AudioSource audioSource;
	private List<DownLoadAssetsBundle> downLoadAssets;

	private AssetBundleDownload abd;

	/// <summary>
	/// True while a bundle is being fetched through its callback; startDownLoadAssets spins on it
	/// so downloads run strictly one after another.
	/// </summary>
	private bool isDownLoading;

	/// <summary>
	/// Row chosen in OpenPopupBuyItem, read later by ReducePoint and its response handler because
	/// the popup callbacks take no arguments.
	/// </summary>
	private int  indexBuy;

	public GameObject event_title;
	public GameObject event_get_point_btn;
	public GameObject normal_get_point_btn;

 	private int    IS_POINT_EVENT;
	
	// Use this for initialization
	void Start () {
		abd = GetComponent<AssetBundleDownload> ();
		downLoadAssets = new List<DownLoadAssetsBundle>();
		audioSource= gameObject.GetComponent<AudioSource>();
		
		totalNeedAssetBundleCount = 0;

		//val:item_kind | 1:無料 | 2:Tweet | 3:購入 |

		Loading loading = new Loading ();
		// This loading screen stays up through the downloads, which update its LoadingBar
		// children, and is destroyed at the end of setScrollView.
		loadingPrefab = loading.viewRandomLoadingPrefab ();

		// Starts the fetch, download and build sequence; GetCurrentPoint runs alongside it because
		// it only touches the point UI.
		StartCoroutine("checkDownLoad", 1.0f);
		GetCurrentPoint ();

		// Both store events are subscribed on every Start; the init handler removes itself after
		// firing, while the transaction handler stays attached.
		IOSInAppPurchaseManager.instance.OnStoreKitInitComplete += OnStoreKitInitComplete;
		IOSInAppPurchaseManager.instance.OnTransactionComplete += OnTransactionComplete;

	}

	/// <summary>
	/// Only logs the store init outcome, and unsubscribes itself so it runs once per subscription.
	/// </summary>
	private static void OnStoreKitInitComplete(ISN_Result result) {
		IOSInAppPurchaseManager.instance.OnStoreKitInitComplete  -= OnStoreKitInitComplete;
		
		
		if(result.IsSucceeded) {
			Debug.Log ("Inited successfully, Avaliable products cound: " + IOSInAppPurchaseManager.instance.products.Count.ToString());
		} else {
			Debug.Log ("StoreKit Init Failed.  Error code: " + result.error.code + "\n" + "Error description:" + result.error.description);
		}
	}
	
	/// <summary>
	/// Purchased and Restored both credit the item, Deferred does nothing and Failed is only
	/// logged; with no object named ShopScrollView in the scene nothing is credited.
	/// </summary>
	private static void OnTransactionComplete(IOSStoreKitResponse response) {
		Debug.Log("OnTransactionComplete: " + response.productIdentifier);
		Debug.Log("OnTransactionComplete: state: " + response.state);
		
		switch(response.state) {
		case InAppPurchaseState.Purchased:
		case InAppPurchaseState.Restored:

			GameObject obj = GameObject.Find("ShopScrollView");
			if(obj != null)
			{
				ShopScrollView shop = obj.GetComponent<ShopScrollView>();
				// isRestore is 1 after startRestore and reset to 0 by OnTappedBuyButton, so a buy
				// tap after a restore is treated as a purchase again.
				if(PlayerPrefs.GetInt("isRestore") == 1)
				{
					shop.onRestoreSuccess(response.productIdentifier);
				}
				else
				{
					shop.onPurchaseSuccesss(response.productIdentifier);
				}
			}

			break;
		case InAppPurchaseState.Deferred:
			break;
		case InAppPurchaseState.Failed:
			
			Debug.Log("Transaction failed with error, code: "        +   response.error.code);
			Debug.Log("Transaction failed with error, description: " + response.error.description);
			break;
		}
	}

	/// <summary>
	/// Call before asking the store to restore, so each completed transaction shows the restore
	/// dialog instead of the purchase one.
	/// </summary>
	public void startRestore(){
		PlayerPrefs.SetInt ("isRestore", 1);
	}
	
	void Update () { 
		
	}
	
	/// <summary>
	/// Creates one row per product and expects products and all their bundles to be loaded already;
	/// each row is named after identity_product so SetPurchasedButton can find it later with
	/// GameObject.Find.
	/// </summary>
	void setScrollView() {
		
		float px = 0;
		
		
		for( int i = 0; i < numButtons; i++)
		{
			GameObject childObj = (GameObject)Instantiate (ButtonPrefab);
			
			childObj.name = products [i].identity_product;
			
			//サムネイル代入
			AssetBundle bundle = abd.getAssetBundle ("/res/"+GameConfig.AssetBundleDir+"/"+products [i].thum_image, 1, new AssetBundleDownload.OnComplete (setThumImageCallBack));
			Sprite icon = bundle.Load (bundle.mainAsset.name, typeof(Sprite)) as Sprite;
			Image ic = childObj.transform.FindChild ("Icon").GetComponent<Image>(); 
			ic.sprite = icon;
			
			
			//文言
			Text itemTitleText = childObj.transform.FindChild ("ItemTitleText").GetComponent<Text>(); 
			itemTitleText.text = products [i].title;
			
			//説明文代入
			Text itemText = childObj.transform.FindChild ("ItemText").GetComponent<Text>(); 
			itemText.text = products [i].discription;
			
			
			//値段代入
			Text PriceText = childObj.transform.FindChild ("ItemPriceText").GetComponent<Text>();
			// The price is parsed as an integer; zero leaves the label empty, otherwise 円 is
			// appended, e.g. "120" becomes 120円, and a non-numeric price makes int.Parse throw.
			if(int.Parse(products[i].price) > 0)
			{
				PriceText.text = products [i].price+"円";
			}
			else
			{
				PriceText.text = string.Empty;
			}
			
			Button listenButton = childObj.transform.FindChild ("ListenButton").GetComponent<Button>(); 
			// Copy of the loop variable so each listener captures its own row index rather than
			// the final value of i.
			int indexNo = i;
			listenButton.onClick.AddListener(()=> {
				OnTapped(indexNo);
			});

			Transform FBuyButtonDead = childObj.transform.FindChild ("FreeBuyButtonDead").transform;

			// Kind 1 rows hide the listen button, since their voice bundle is never queued for
			// download.
			if(products [i].item_kind.CompareTo("1") == 0)
			{
				//voiceが付属しているから無料

				GameObject listen_button = childObj.transform.Find("ListenButton").gameObject;
				listen_button.SetActive(false);
			}

			Transform FBuyButton = childObj.transform.FindChild ("FreeBuyButton").transform;
			// A row counts as owned when PlayerPrefs has its identity_product key or when it is
			// kind 1; only owned rows of other kinds show the dead free-buy button.
			if(PlayerPrefs.HasKey(products [i].identity_product) || products [i].item_kind.CompareTo("1") == 0)
			{
				//すでに購入済み

				Image buyButtonImage = childObj.transform.FindChild ("BuyButton").GetComponent<Image>();
				buyButtonImage.sprite = PurchasedSprite;

				FBuyButton.gameObject.SetActive(false);
				
				if(products [i].item_kind.CompareTo("1") != 0)
				{
					FBuyButtonDead.gameObject.SetActive(true);
				}
				
			}
			else
			{
				//まだ購入していないアイテム
				
				//無料
				if(products [i].item_kind.CompareTo("2") == 0)
				{
					FBuyButtonDead.gameObject.SetActive(true);
					Image buyButtonImage = childObj.transform.FindChild ("BuyButton").GetComponent<Image>();
					buyButtonImage.sprite = PurchaseTwitterSprite;
					
					Button buyButton = childObj.transform.FindChild ("BuyButton").GetComponent<Button>();
					buyButton.onClick.AddListener(()=> {
						OnTappedTwitter(indexNo);
					});
					
					FBuyButton.gameObject.SetActive(false);
				}
				else
				{
					// Any other unowned kind is registered with the iOS store and gets both a
					// store purchase button and a points button that opens the confirmation popup.
					IOSInAppPurchaseManager.instance.addProductId(products[i].identity_product);
				
					Button buyButton = childObj.transform.FindChild ("BuyButton").GetComponent<Button>(); 
				
					buyButton.onClick.AddListener(()=> {
						OnTappedBuyButton(indexNo);
					});
				
					FBuyButton.GetComponent<Button>().onClick.AddListener(()=> {
						OpenPopupBuyItem(indexNo);
					});
				}
				
			}
			
			childObj.transform.SetParent (Grid.transform);
			
			RectTransform childButton = childObj.GetComponent<RectTransform> ();

			px = childButton.sizeDelta.y;

			// Fixed row pitch, so row i sits at y = -300 * i, e.g. the third row at -600.
			px = 300.0f;
			childButton.localPosition = new Vector2 (0, -px * i);
			
			childButton.localScale = new Vector3 (1, 1, 1);
			
		}
		
		RectTransform contents = ScrollContents.GetComponent<RectTransform> ();
		// Content height is rows times pitch plus half a pitch, e.g. 4 rows give 4 * 300 + 150 =
		// 1350; with no rows px stays 0 and the height is 0.
		contents.sizeDelta = new Vector2 (502, px * numButtons + px/2);

		Destroy(loadingPrefab);
		Singleton<ShopScreen>.Instance.ShowBottom ();

	}
	
	
	
	/// <summary>
	/// Requests the product list for GameConfig.SelectCharaiD, then polls each frame until all
	/// bundles are counted before building the list; if a request fails the flag never turns true
	/// and the list is not built.
	/// </summary>
	public IEnumerator checkDownLoad(){

		Config config = new Config ();

		httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();
		httpWrapper.GET(config.getSiteUrl()+"/"+GameConfig.ApiFileDir+"/t_product.php?chara="+GameConfig.SelectCharaiD, new HttpWrapper.OnComplete(OnRequestDidFinished));
		
		while(!isAssetBundleDownLoad)
		{
			yield return null; 
			
		}
		
		setScrollView ();
		
		yield return null; 
		
	}
	
	
	/// <summary>
	/// Queues each product's thumbnail bundle and, unless it is kind 1, its voice bundle, e.g.
	/// three products with one kind 1 yield five downloads.
	/// </summary>
	private void OnRequestDidFinished (bool status, WWW www) {
		if(!status)
		{
			ErrorPopUp epu = new ErrorPopUp();
			epu.viewSocketErrorPrefab();

			return;
		}

		products = JsonMapper.ToObject<TProduct[]> (www.text);

		numButtons = products.Length;

		for(int i = 0 ; i < products.Length; i++)
		{
			//アイコン
			DownLoadAssetsBundle iconAssetBundle = new DownLoadAssetsBundle();
			iconAssetBundle.url = "/res/"+GameConfig.AssetBundleDir+"/"+products[i].thum_image;
			iconAssetBundle.bundle_version = products[i].bundle_version;

			downLoadAssets.Add(iconAssetBundle);

			//ボイス

			if(products[i].item_kind.CompareTo("1") == 0)
			{
				continue;
			}

			DownLoadAssetsBundle voiceAssetBundle = new DownLoadAssetsBundle();
			voiceAssetBundle.url = "/res/"+GameConfig.VoiceFileDir+"/voice_"+products[i].product_id;
			voiceAssetBundle.bundle_version = products[i].bundle_version;

			downLoadAssets.Add(voiceAssetBundle);


		}

		StartCoroutine("startDownLoadAssets"); 
		
	}

	/// <summary>
	/// Fetches queued bundles in order; a non-null return is counted immediately, otherwise the
	/// loop waits for assetDownLoadCallBack to clear isDownLoading while updating the loading bar.
	/// </summary>
	public IEnumerator startDownLoadAssets(){
		
		needAssetBundleCount = downLoadAssets.Count;
		totalNeedAssetBundleCount = downLoadAssets.Count;
		
		foreach(DownLoadAssetsBundle downLoadAssetsBundle in downLoadAssets)
		{
			
			isDownLoading = true;
			AssetBundle bundle = abd.getAssetBundle (downLoadAssetsBundle.url, int.Parse(downLoadAssetsBundle.bundle_version), new AssetBundleDownload.OnComplete (assetDownLoadCallBack));
			if(bundle != null)
			{
				isDownLoading = false;
				needAssetBundleCount = needAssetBundleCount - 1;
				
				if(needAssetBundleCount <= 0)
				{
					isAssetBundleDownLoad = true;
				}
			}

			while(isDownLoading)
			{
				Slider slider = loadingPrefab.transform.Find ("LoadingBar").FindChild ("Slider").GetComponent<Slider> ();
				
				slider.value = abd.getProgress();
				
				// Shows the bundle in progress, e.g. with 5 queued and 3 still needed it reads
				// (3/5).
				int now_count= totalNeedAssetBundleCount - needAssetBundleCount + 1;
				
				Text message = loadingPrefab.transform.Find ("LoadingBar").FindChild ("LoadingValue").GetComponent<Text> ();
				
				message.text = "(" + now_count + "/" + totalNeedAssetBundleCount + ")";
				
				yield return null;
			}


			
		}

		//ダウンロードするものがない場合
		if(needAssetBundleCount <= 0)
		{
			isAssetBundleDownLoad = true;
		}
		
		yield return null;		
	}


	/// <summary>
	/// Always releases the wait in startDownLoadAssets, but only a successful load decrements the
	/// count; a failure shows the socket error and the count never reaches zero.
	/// </summary>
	public void assetDownLoadCallBack(bool status, WWW www) {

		isDownLoading = false;
		if(!status)
		{
			ErrorPopUp epu = new ErrorPopUp();
			epu.viewSocketErrorPrefab();

			return;
		}

		needAssetBundleCount = needAssetBundleCount - 1;

		if(needAssetBundleCount <= 0)
		{
			isAssetBundleDownLoad = true;
		}
	}



	/// <summary>
	/// Only reports a failed thumbnail fetch; success needs no work because setScrollView reads the
	/// bundle directly.
	/// </summary>
	public void setThumImageCallBack(bool status, WWW www) {
		
		if(!status)
		{
			ErrorPopUp epu = new ErrorPopUp();
			epu.viewSocketErrorPrefab();

			return;
		}
		
		
	}

	/// <summary>
	/// Taps are ignored while a clip is playing, so voices never overlap.
	/// </summary>
	public void OnTapped(int index) {
		
		print("視聴するー　Button Push! :: "+ index);

		if (!audioSource.isPlaying) 
		{
			StartCoroutine("voicePlaying",index);

		}
		
	} 

	/// <summary>
	/// Plays the product's voice bundle and keeps the coroutine alive until the clip ends.
	/// </summary>
	public IEnumerator voicePlaying(int index){

		int tmp_index = index;

		if(GameConfig.SelectCharaiD > 1)
		{
			index=index + (4 * (GameConfig.SelectCharaiD - 1));
		}
			
		Debug.Log ("products [index].product_id::::"+products [tmp_index].product_id);

		
		AssetBundle bundle = abd.getAssetBundle ("/res/"+GameConfig.VoiceFileDir+"/voice_"+products [tmp_index].product_id, 1, new AssetBundleDownload.OnComplete (assetDownLoadCallBack));
		
		//ボイス選択
		AudioClip clip= bundle.mainAsset as AudioClip; 

		audioSource.clip = clip;
		audioSource.volume = 1.0f;
		audioSource.Play();
		
		while (audioSource.isPlaying) {
			yield return null;
		}
		
		yield return null; 
		
	}

	/// <summary>
	/// Clears isRestore first so the resulting transaction is handled as a fresh purchase.
	/// </summary>
	public void OnTappedBuyButton(int index) {
		PlayerPrefs.SetInt ("isRestore", 0);
		print("購入するー　OnTappedBuyButton Push! :: "+ index);
		
		NativeMethod.requestPurchase (products [index].identity_product);
	}

	/// <summary>
	/// Restyles the row named product_id as owned: purchased sprite, free-buy hidden, dead free-buy
	/// shown; it expects that row to exist under that name.
	/// </summary>
	private void SetPurchasedButton(string product_id)
	{
		Debug.Log ("SetPurchasedButton");
		GameObject buttonObj = GameObject.Find (product_id);
		
		Image buyButtonImage = buttonObj.transform.FindChild ("BuyButton").GetComponent<Image>();
		buyButtonImage.sprite = PurchasedSprite;
		
		Transform FBuy_Button = buttonObj.transform.FindChild ("FreeBuyButton");
		
		if(FBuy_Button != null)
		{
			FBuy_Button.gameObject.SetActive(false);
		}
		
		Transform FreeBuyButtonDead = buttonObj.transform.FindChild ("FreeBuyButtonDead");
		
		if(FreeBuyButtonDead != null)
		{
			FreeBuyButtonDead.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Stores ownership before opening the share page, then restyles the row; the message is picked
	/// by SelectCharaiD, with 2 getting its own text, and is URL-escaped.
	/// </summary>
	private void OnTappedTwitter(int index) {

		//ボイスを永久的に聞けるようにする
		PlayerPrefs.SetInt (products [index].identity_product, 1);
		string text = "「壁ドン彼氏」CV.湯本航平 憧れの壁ドンをイケボで体験できちゃうアプリ！二人のその後のストーリー「うれし恥ずかし壁ドン」編を無料公開中♪ #カベカレ #壁ドン";
		
		if (GameConfig.SelectCharaiD == 2) {
			text = "「壁ドン彼氏 ツンデレ同級生編」CV.林諒 今回は床ドン♪ 憧れの壁ドンをイケボで体験できちゃうアプリ！二人のその後のストーリー「うれし恥ずかし壁ドン」編を無料公開中♪ #カベカレ #壁ドン";
		}
		text = WWW.EscapeURL(text);
		
		
		Application.OpenURL("http://twitter.com/intent/tweet?text="+text+"&url=http://goo.gl/H1udb9");

		SetPurchasedButton (products [index].identity_product);
		
	}

	/// <summary>
	/// Shows the success prefab, then records ownership and restyles the row.
	/// </summary>
	public void onPurchaseSuccesss(string product_id)
	{
		Instantiate (PurchaseSuccesss);
		
		PlayerPrefs.SetInt (product_id, 1);
		SetPurchasedButton (product_id);
	}

	private void onPurchaseError(string product_id)
	{
	}

	/// <summary>
	/// Same as a purchase except that it shows the restore prefab.
	/// </summary>
	private void onRestoreSuccess(string product_id)
	{
		Debug.Log("onRestoreSuccess");
		Instantiate (ReStoreSuccesss);

		PlayerPrefs.SetInt (product_id, 1);
		SetPurchasedButton (product_id);
	}

	public void OpenOfferWall(){
		
		Debug.Log ("OpenOfferWall");
		Singleton<AppDriverManager>.Instance.OpenOfferWall ();
		
	}

	/// <summary>
	/// Keeps the row in indexBuy and asks whether to spend its price in points; Yes runs
	/// ReducePoint, No closes the popup.
	/// </summary>
	public void OpenPopupBuyItem(int index)
	{
		Debug.Log ("ShopScrollView::::OpenPopupBuyItem");

		indexBuy = index;

		string infotext = products [index].title + "を" + products [index].price + "ptで\n開放しますか？";
		shopPopup.InitTwoButtonPopup (
			infotext,
			new ShopPopup.OnAccept (ReducePoint),
			
			
			new ShopPopup.OnAccept (ClosePopup),
			
			
			"Yes",
			"No"
			);
		
	}

	public void ClosePopup()
	{
		Debug.Log ("ShopScrollView::::ClosePopup");
		shopPopup.ClosePopup ();
	}

	/// <summary>
	/// Asks the point server to deduct the row's price for the current user and product; the
	/// outcome arrives in OnRequestReducePointDidFinished.
	/// </summary>
	public void ReducePoint(){

		Debug.Log ("ShopScrollView::::ReducePoint");
		Debug.Log ("getUserId::::me.getUserId()");

		Config config = new Config ();
		httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();

		Me me = new Me ();
		httpWrapper.GET(config.getPointUrl()+"userPoint/reducepoint?user_id="+me.getUserId()+"&&reduce_point="+products[indexBuy].price+"&&pid="+products[indexBuy].product_id, new HttpWrapper.OnComplete(OnRequestReducePointDidFinished));

	}

	/// <summary>
	/// Closes the confirmation popup first; a status of 1 stores the returned balance, redraws the
	/// bottom bar and unlocks the row, and any other status shows the not-enough-points message.
	/// </summary>
	public void OnRequestReducePointDidFinished (bool status, WWW www) {

		Debug.Log ("ShopScrollView@OnRequestReducePointDidFinished status::::::"+status);
		Debug.Log ("ShopScrollView@OnRequestReducePointDidFinished www::::::"+www.text);
		shopPopup.ClosePopup ();
		if(!status)
		{
			Debug.Log("ShopScrollView@OnRequestReducePointDidFinished Proc01");
			ErrorPopUp epu = new ErrorPopUp();
			epu.viewSocketErrorPrefab();
			return;
		}
		
		if (www.text != null) {

			Debug.Log("ShopScrollView@OnRequestReducePointDidFinished Proc02");

			JsonData data = JsonMapper.ToObject(www.text);

			Debug.Log("ShopScrollView@OnRequestReducePointDidFinished data::::::"+data);
			// Both fields are read through their string form, so a non-numeric value makes
			// int.Parse throw.
			int isBought = int.Parse (data ["status"].ToString ());
			string infotext = string.Empty;


			Debug.Log("ShopScrollView@OnRequestReducePointDidFinished isBought::::::"+isBought);

			if(isBought == 1)
			{

				Debug.Log("ShopScrollView@OnRequestReducePointDidFinished Proc03");
				int currentPoint = int.Parse (data ["point"].ToString ());
				
				Me me = new Me ();
				me.setPoint (currentPoint);

				Singleton<ShopScreen>.Instance.ShowBottom ();

				PlayerPrefs.SetInt (products [indexBuy].identity_product, 1);
				SetPurchasedButton(products [indexBuy].identity_product);
				infotext = products [indexBuy].title + "を開放しました。";
			}
			else
			{
				Debug.Log("ShopScrollView@OnRequestReducePointDidFinished Proc04");
				infotext = "ポイントが足りないので、\n"+products [indexBuy].title+"を開放できません。";
			}


			
			shopPopup.InitOnePopup (
				infotext,
				new ShopPopup.OnAccept (ClosePopup),
				"Ok"
				);



		}
		
	}

	/// <summary>
	/// Destroys every row, walking from the last child down, before hiding, so ShowShop can rebuild
	/// them without duplicates.
	/// </summary>
	public void HideShop()
	{
		for (int i = Grid.transform.childCount - 1; i >= 0; --i)
		{
			Destroy (Grid.transform.GetChild (i).gameObject);
		}		
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Scrolls back to the top and rebuilds rows from the products already loaded, without fetching
	/// the list again, then refreshes the points.
	/// </summary>
	public void ShowShop()
	{
		gameObject.SetActive (true);
		ScrollContents.transform.localPosition = Vector3.zero;

		setScrollView ();
		GetCurrentPoint ();
	}

	/// <summary>
	/// Two independent requests whose handlers may finish in either order, since each updates
	/// separate UI.
	/// </summary>
	public void GetCurrentPoint()
	{
		Config config = new Config ();
		Me me = new Me ();
		httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();
		httpWrapper.GET(config.getPointUrl()+"userPoint/point?user_id="+me.getUserId(), new HttpWrapper.OnComplete(OnHttpRequestGetPointFinished));
		httpWrapper.GET(config.getPointUrl()+"userPoint/chkPointEvent?user_id="+me.getUserId(), new HttpWrapper.OnComplete(OnHttpRequestChkPointEvent));
	}

	void OnHttpRequestChkPointEvent(bool status, WWW www) {
		
		Debug.Log ("status::::::::"+status);
		Debug.Log ("www::::::::"+www.text);
		if(!status)
		{
			ErrorPopUp epu = new ErrorPopUp();

			epu.viewSocketErrorPrefab();
			return;
		}
		
		if (www.text != null) {
			
			// A body of exactly "1" switches to the event layout; any other text shows the normal
			// point button.
			if( www.text.Equals("1") )
			{
				Debug.Log("ON");
				normal_get_point_btn.SetActive(false);
				event_title.SetActive(true);
				event_get_point_btn.SetActive(true);
			}else {
				Debug.Log("OFF");
				normal_get_point_btn.SetActive(true);
				event_title.SetActive(false);
				event_get_point_btn.SetActive(false);
			}
			
		}
	}

	/// <summary>
	/// Reads user_game_point from the JSON, stores it through Me and redraws the bottom bar.
	/// </summary>
	private void OnHttpRequestGetPointFinished(bool status, WWW www) {
		Debug.Log ("www::::::::"+www);
		if(!status)
		{
			ErrorPopUp epu = new ErrorPopUp();
			epu.viewSocketErrorPrefab();
			return;
		}
		
		if (www.text != null) {
			
			JsonData data = JsonMapper.ToObject(www.text);
			Me me = new Me ();
			int currentPoint = int.Parse (data ["user_game_point"].ToString ());
			
			me.setPoint (currentPoint);
			
			Singleton<ShopScreen>.Instance.ShowBottom ();
		}
	}
}
