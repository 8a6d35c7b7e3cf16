/*
 * Builds a scrolling list of voice packs for the selected character and plays their voice clips.
 * Start launches checkDownLoad, which requests the product list. That callback requests the voice
 * list, and the voice callback queues thumbnail bundles and unlocked voice bundles for
 * startDownLoadAssets. When every queued bundle is cached or downloaded, isAssetBundleDownLoad
 * turns true and checkDownLoad builds the rows with setScrollView. Playback state is shared
 * through the single AudioSource, whose object name holds the index of the playing voice, and
 * through coroutines started by name so tappedStopButton can stop them by name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MemorialScrollView : MonoBehaviour {

    [SerializeField]
    public GameObject ScrollContents;

    [SerializeField]
    public GameObject BuyBlockPrefab;

    [SerializeField]
    public GameObject VoiceBlockPrefab;

    [SerializeField]
    public Sprite startButton;

    [SerializeField]
    public Sprite stopButton;

    [SerializeField]
    public Sprite PurchasedSprite;

    [SerializeField]
    public Sprite PurchaseTwitterSprite;

    [SerializeField]
    public int numButtons = 10;

    private AudioSource audioSource;
    private HttpWrapper httpWrapper;

    /// <summary>
    /// Progress counters: the total number of queued bundles and how many are still outstanding.
    /// startDownLoadAssets resets both to the queue length.
    /// </summary>
    private int totalNeedAssetBundleCount;
    private int needAssetBundleCount;
    /// <summary>
    /// Set once all queued bundles are ready; checkDownLoad waits on it before building the list.
    /// </summary>
    private bool isAssetBundleDownLoad;
    /// <summary>
    /// True while one bundle download is in flight. It is cleared by assetDownLoadCallBack, or
    /// right away when the bundle came from cache.
    /// </summary>
    private bool isDownLoading;

    /// <summary>
    /// Voice rows from the voice API, expected grouped by product_id, since setScrollView starts a
    /// new header row whenever the id changes.
    /// </summary>
    private TProductVoice[] productsVoices;

    private TProduct[] products;

    private  AssetBundleDownload abd;

    private GameObject loadingPrefab;

    /// <summary>
    /// Download queue: every product thumbnail first, then the voice files of owned or free
    /// products.
    /// </summary>
    private List<DownLoadAssetsBundle> downLoadAssets;


    void Awake () {
    }
    // Use this for initialization
    void Start () {

        downLoadAssets = new List<DownLoadAssetsBundle>();

        totalNeedAssetBundleCount = 0;

        audioSource = gameObject.GetComponent<AudioSource>();

        abd = GetComponent<AssetBundleDownload>();
        Loading loading = new Loading();
        // Kept so startDownLoadAssets can drive its progress bar and setScrollView can destroy it
        // when the list is done.
        loadingPrefab = loading.viewRandomLoadingPrefab();

        StartCoroutine("checkDownLoad", 1f);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    //スクロール画面エリアセット
    private void setScrollView () {
        // Running vertical offset. Each row is placed at -y with a top pivot, then y grows by the
        // row height, plus 10 for voice rows; the final y becomes the content height.
        float y = 0;

        // Product id of the previous voice row; a header row is inserted only when it changes.
        string product_id = "0";
        var tmp_products_index = 0;

        for (var i = 0; i < productsVoices.Length; i++) {

            // Maps product_id to an index in products, assuming four products per character with
            // consecutive ids. For example, product_id 6 with SelectCharaiD 2 gives 6 - 4 - 1 = 1.
            tmp_products_index = int.Parse(productsVoices[i].product_id ) - (4 * ( GameConfig.SelectCharaiD - 1 ) ) - 1;

            if (product_id.CompareTo(productsVoices[i].product_id) != 0){

                var buycell = Instantiate(BuyBlockPrefab) as GameObject;
                buycell.name = products[tmp_products_index].identity_product;

                var itemTitle  = buycell.transform.FindChild("ItemTitle").GetComponent<Text>();
                itemTitle.text = products[tmp_products_index].title;

                buycell.transform.localScale = new Vector3(1, 1, 1);
                buycell.transform.SetParent(this.ScrollContents.transform);
                var bcellRectTrans = buycell.GetComponent<RectTransform> ();
                bcellRectTrans.localPosition = new Vector2 (0, -y);
                y += bcellRectTrans.sizeDelta.y;
                bcellRectTrans.localScale = new Vector3(1, 1, 1);
                bcellRectTrans.pivot = new Vector2(0.5f, 1);

                var icon = buycell.transform.FindChild("Icon").GetComponent<Image> ();
                // The returned bundle is used at once, so this needs getAssetBundle to hand it
                // back directly rather than through the callback.
                var bundle_thum_image = abd.getAssetBundle("/res/" + GameConfig.AssetBundleDir + "/" + products[tmp_products_index].thum_image, 1, new AssetBundleDownload.OnComplete(setThumImageCallBack));
                var spriteTI = bundle_thum_image.Load(bundle_thum_image.mainAsset.name, typeof(Sprite)) as Sprite;
                icon.sprite = spriteTI;

                // A product counts as owned when PlayerPrefs holds its identity_product key or its
                // item_kind is "1"; only then are the play and stop buttons wired.
                if(PlayerPrefs.HasKey(products[tmp_products_index].identity_product) || products[tmp_products_index].item_kind.CompareTo("1") == 0) {
                    //購入済みのためすでにボタンが押せる状態にあるレコード
                    //音声プレイ・停止ボタンを作成
                    var buyButton = buycell.transform.FindChild("BuyButton").GetComponent<Image>();
                    buyButton.sprite = PurchasedSprite;

                    var playButton = buycell.transform.FindChild("PlayButton").GetComponent<Button> ();
                    // Copies the loop index so each lambda keeps its own row; a captured for-loop
                    // variable is shared and would hold the final value.
                    int _j = i;
                    playButton.onClick.AddListener(() => tappedPlayButton(_j));

                    var stopButton = buycell.transform.FindChild("StopButton").GetComponent<Button>();
                    stopButton.onClick.AddListener(() => tappedStopButton(_j));
                }else {

                    // Locked rows of item_kind "2" unlock by tweeting; any other locked kind sends
                    // the player to the shop.
                    if (products[tmp_products_index].item_kind.CompareTo("2") == 0 ) {


                        //ツイートボタン
                        //購入済みではないためボタンを押せない状態にあるレコード
                        var buyButton = buycell.transform.FindChild("BuyButton").GetComponent<Image> ();
                        buyButton.sprite = PurchaseTwitterSprite;

                        var buybtn = buyButton.GetComponent<Button>();
                        // Captures the product index, not the voice index, because the handler
                        // reads from products.
                        int _j = tmp_products_index;
                        buybtn.onClick.AddListener(() => OnTappedTwitter(products[_j].identity_product));

                    }else {

                        //ショップ挿入ボタン
                        //購入済みではないためボタンを押せない状態にあるレコード
                        var buyButton = buycell.transform.FindChild("BuyButton").GetComponent<Image> ();
                        
                        var buybtn = buyButton.GetComponent<Button>();
                        buybtn.onClick.AddListener(() => OnTappedShop());
                    }
                }

                product_id = productsVoices[i].product_id;
            }

            // Voice rows are named by file name so voicePlayingAll and tappedStopButton can find
            // them later with GameObject.Find.
            var cell = Instantiate(VoiceBlockPrefab) as GameObject;
            cell.name = productsVoices[i].file_name;

            var voiceText  = cell.transform.FindChild("VoicePlay").FindChild("VoiceTitle").GetComponent<Text>();
            // A voice is revealed only when PlayerPrefs holds its file-name key. Otherwise the
            // title stays masked and the row gets no play handler.
            if(PlayerPrefs.HasKey(productsVoices[i].file_name)) {
                voiceText.text = productsVoices[i].title;

                var voicePlayButton = cell.transform.FindChild("VoicePlay").GetComponent<Button>();
                int _j = i;
                voicePlayButton.onClick.AddListener(() => tappedVoicePlayButton(_j , cell));
            }else {
                voiceText.text = "？？？？？？";

            }

            cell.transform.localScale = new Vector3(1, 1, 1);
            cell.transform.SetParent(this.ScrollContents.transform);
            var cellRectTrans = cell.GetComponent<RectTransform> ();
            cellRectTrans.localPosition = new Vector2 (0, -y);
            y += cellRectTrans.sizeDelta.y + 10;
            cellRectTrans.localScale = new Vector3(1, 1, 1);
            cellRectTrans.pivot = new Vector2(0.5f, 1);

        }

        var scrollContentRect = this.ScrollContents.GetComponent<RectTransform>();
        // Width stays fixed at 502; the height is the summed row offsets, so the scroll range
        // covers every row.
        scrollContentRect.sizeDelta = new Vector2 (502, y);

        // The list is complete, so the loading overlay created in Start is removed.
        Destroy(loadingPrefab);

    }

    //各ボイス個別の録音と停止のボタンを押した時の命令
    public void tappedVoicePlayButton (int index , GameObject cell ) {
        Debug.Log( "tappedPlayButton Push! :: " + index );

        Text voiceText  = cell.transform.FindChild("VoicePlay").FindChild("VoiceTitle").GetComponent<Text>(); 
        // One button toggles playback. With nothing playing it starts this voice; otherwise it
        // stops whatever is playing, even if another row started it.
        if(!audioSource.isPlaying) {

            Image voicePlayButton = cell.transform.FindChild("VoicePlay").FindChild("PlayButton").GetComponent<Image> ();
            voicePlayButton.sprite = stopButton;

            //Assetからローカルから読み込む。なければダウンロード！

            var bundle = abd.getAssetBundle("/res/" + GameConfig.VoiceFileDir + "/" + productsVoices[index].file_name , int.Parse(productsVoices[index].bundle_version) , new AssetBundleDownload.OnComplete(assetDownLoadCallBack));

            // The clip is taken from the returned bundle right away, so the bundle must already be
            // available locally at this point.
            var clip = bundle.mainAsset as AudioClip;

            // Stores the row index in the name of the object the AudioSource sits on;
            // tappedStopButton parses it back to find which row to reset.
            audioSource.name = string.Empty + index;
            audioSource.clip = clip;

            audioSource.volume = 1;
            audioSource.Play();

            // Started by name so tappedStopButton can stop it with a StopCoroutine call using the
            // same name.
            StartCoroutine("voicePlaying" , cell );

        }else {

            tappedStopButton(index);
        }
    }

    /// <summary>
    /// Runs for the length of one clip. It starts the scrolling title, polls each frame until
    /// playback ends, then restores the play sprite and the original title.
    /// </summary>
    public IEnumerator voicePlaying( GameObject cell) {

        StartCoroutine("voicePlayingText" , cell );

        Text voiceText  = cell.transform.FindChild("VoicePlay").FindChild("VoiceTitle").GetComponent<Text>(); 
        // voicePlayingText has already run to its first yield, which leaves the full title in
        // place, so this still reads the untrimmed text.
        string tmpVoiceText = voiceText.text;

        while(audioSource.isPlaying) {
            yield return null;
        }

        Image voicePlayButton = cell.transform.FindChild("VoicePlay").FindChild("PlayButton").GetComponent<Image> ();
        voicePlayButton.sprite = startButton;

        StopCoroutine("voicePlayingText");
        voiceText.text = tmpVoiceText;

        yield return null;
    }

    /// <summary>
    /// Scrolls the title by dropping one leading character every 0.2 s, so "ABC" shows "ABC", "BC",
    /// then "C". Playback is checked only after each full pass. The title is left trimmed when this
    /// ends or is stopped, so callers restore it.
    /// </summary>
    public IEnumerator voicePlayingText( GameObject cell) {

        Text voiceText  = cell.transform.FindChild("VoicePlay").FindChild("VoiceTitle").GetComponent<Text>(); 
        string tmpVoiceText = voiceText.text;

        while(audioSource.isPlaying) {

            for(int i = 0; i < tmpVoiceText.Length; i++) {
                voiceText.text = tmpVoiceText.Substring(i);
                yield return new WaitForSeconds(0.2f);
            }
            yield return null;
        }

        yield return null;
    }

    //プレイボタンを押した時の命令
    //トップから流す場合は必ずinedx=0からで
    public void tappedPlayButton (int index) {

        Debug.Log( "tappedPlayButton Push! :: " + index );
        // voicePlayingAll is started by name so tappedStopButton can cancel the whole sequence.
        StartCoroutine("voicePlayingAll" , index);
    }

    /// <summary>
    /// Plays, one after another, every unlocked voice from index onward that shares the starting
    /// product_id, waiting for each clip to finish before starting the next. Locked voices are
    /// skipped. The loop scans to the end of productsVoices, but only matching rows play.
    /// </summary>
    public IEnumerator voicePlayingAll( int index ) {

        string startProductId = productsVoices[index].product_id;

        for(int i = index ; i < productsVoices.Length; i++) {

            if(startProductId.CompareTo(productsVoices[i].product_id) == 0 && PlayerPrefs.HasKey(productsVoices[i].file_name)) {

                var cell = GameObject.Find(productsVoices[i].file_name);

                Image voicePlayButton = cell.transform.FindChild("VoicePlay").FindChild("PlayButton").GetComponent<Image> ();
                voicePlayButton.sprite = stopButton;

                Text voiceText  = cell.transform.FindChild("VoicePlay").FindChild("VoiceTitle").GetComponent<Text>(); 
                string tmpVoiceText = voiceText.text;

                //Assetからローカルから読み込む。なければダウンロード！

                var bundle = abd.getAssetBundle("/res/" + GameConfig.VoiceFileDir + "/" + productsVoices[i].file_name , int.Parse(productsVoices[i].bundle_version) , new AssetBundleDownload.OnComplete(assetDownLoadCallBack));

                var clip = bundle.mainAsset as AudioClip;

                audioSource.clip = clip;
                // Uses the same index-in-name convention as tappedVoicePlayButton, which
                // tappedStopButton reads back.
                audioSource.name = string.Empty + i;

                audioSource.volume = 1;
                audioSource.Play();

                StartCoroutine("voicePlayingText" , cell );

                while(audioSource.isPlaying) {
                    yield return null;
                }

                voicePlayButton.sprite = startButton;
                StopCoroutine("voicePlayingText");
                voiceText.text = tmpVoiceText;
            }

            // Yields one frame per scanned row, including skipped rows.
            yield return null;
        }

        yield return null;

    }

    //ストップボタンを押した時の命令
    public void tappedStopButton (int index) {

        // Every playback coroutine here is started by name, which is what lets these name-based
        // StopCoroutine calls cancel them.
        StopCoroutine("voicePlayingText");

        // The row to reset comes from the index stored in the AudioSource object name, not from
        // the index argument, which is only logged.
        var tmpRecordCell = GameObject.Find(productsVoices[int.Parse(audioSource.name)].file_name);
        Text _voiceText  = tmpRecordCell.transform.FindChild("VoicePlay").FindChild("VoiceTitle").GetComponent<Text>(); 
        // Restores the full title from data, because the scrolling coroutine may have left it
        // trimmed.
        _voiceText.text = productsVoices[int.Parse(audioSource.name)].title;

        Image _voicePlayButton = tmpRecordCell.transform.FindChild("VoicePlay").FindChild("PlayButton").GetComponent<Image>(); 
        _voicePlayButton.sprite = startButton;

        Debug.Log( "tappedStopButton Push! :: " + index );
        StopCoroutine("voicePlaying");
        StopCoroutine("voicePlayingAll");
        audioSource.Stop();
    }

    //ツイッタ〜ボタンを押した時の命令
    //APIは保留
    private void OnTappedTwitter(string product_id) {

        //解放済みフラグをセット
        PlayerPrefs.SetInt(product_id , 1);

        //ツイッタ〜で使用するメッセージ
        string urlStr = "「壁ドン彼氏」CV.山田太郎 憧れの壁ドンをイケボで体験できちゃうアプリ！二人のその後のストーリー「うれし恥ずかし壁ドン」編を無料公開中♪ #カベカレ #壁ドン ";

        // Only character 2 gets a different message; every other id keeps the first one.
        if (GameConfig.SelectCharaiD == 2) {
            urlStr = "「壁ドン彼氏」CV.佐藤次郎 xxxxxxxxxxxxxxxxxxxx #カベカレ #壁ドン ";
        }

        // Escaped so the message can go in the query string of the tweet intent URL.
        urlStr = WWW.EscapeURL(urlStr);

        Application.OpenURL("http://twitter.com/intent/tweet?text=" + urlStr + "&url=https://play.google.com/store/apps/details?id=com.dordazo.kabedon");
        // Only swaps the sprite; the play buttons are wired when setScrollView next builds the
        // list.
        SetPurchasedButton(product_id);

    }

    //SHOP挿入ボタンを押した時の命令
    private void OnTappedShop () {

        // Shows a loading overlay while the shop scene loads asynchronously.
        var loading = new Loading();

        loading.viewRandomLoadingPrefab();
        Application.LoadLevelAsync("ShopScene");
                    
    }

    //ツイートまたは購入後に購入済みボタンに書き換える
    private void SetPurchasedButton (string product_id) {

        //購入済みボタンをセットする！
        var cell = GameObject.Find(product_id);
        // Header rows are named by identity_product, which is the value OnTappedTwitter passes in.
        var buyButton = cell.transform.FindChild("BuyButton").GetComponent<Image> ();
        buyButton.sprite = PurchasedSprite;

    }








    /// <summary>
    /// First link of the load chain. It sends the product request, then waits frame by frame until
    /// the download chain sets isAssetBundleDownLoad before building the list.
    /// </summary>
    public IEnumerator checkDownLoad() {

        var env = new Config ();
        httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();
        httpWrapper.GET( env.getSiteUrl() + "/" + GameConfig.ApiFileDir + "/t_product.php?chara=" + GameConfig.SelectCharaiD , this.OnRequestProductDidFinished);

        while ( !isAssetBundleDownLoad) {
            yield return null;
        }

        setScrollView();
        yield return null;
    }
    /********************************************/
    //APIリクエスト用関数
     /********************************************/
    private void OnRequestProductDidFinished(bool status , WWW www) {

        // On a failed request it shows the socket error popup and returns, so the voice request is
        // never sent and the list is not built.
        if (!status) {
            var e = new ErrorPopUp ();
            e.viewSocketErrorPrefab();
            return;
        }

        products = JsonMapper.ToObject<TProduct[]> (www.text);
        // These counts are provisional; startDownLoadAssets resets them to the full queue length.
        needAssetBundleCount = products.Length;
        totalNeedAssetBundleCount = products.Length;

        // Queues every product thumbnail, owned or not, because every header row shows one.
        for(int i = 0 ; i < products.Length ; i++) {
            var downLoadAssetsBundle = new  DownLoadAssetsBundle ();
            downLoadAssetsBundle.url =  "/res/" + GameConfig.AssetBundleDir + "/" + products[i].thum_image;
            downLoadAssetsBundle.bundle_version = products[i].bundle_version;
            this.downLoadAssets.Add(downLoadAssetsBundle);
        }

        var config = new Config ();
        httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();
        // The voice request goes out only after products is set, because OnRequestDidFinished
        // matches voices against it.
        httpWrapper.GET( config.getSiteUrl() + "/" + GameConfig.ApiFileDir + "/t_product_voice.php?chara=" + GameConfig.SelectCharaiD , this.OnRequestDidFinished);
    }

    private void OnRequestDidFinished(bool status , WWW www) {

        if (!status) {
            var e = new ErrorPopUp ();
            e.viewSocketErrorPrefab();
            return;
        }

        productsVoices = JsonMapper.ToObject<TProductVoice[]> (www.text);

        for(int i = 0 ; i < productsVoices.Length ; i++) {

            string identity_product = "";
            bool isNotPaid = false;
            // Scans products for this voice's product_id to get its identity key and whether it is
            // free (item_kind "1").
            for(int j = 0 ; j < products.Length; j++) {
                if(productsVoices[i].product_id.CompareTo(products[j].product_id) == 0 ){
                    identity_product = products[j].identity_product;

                    if (products[j].item_kind.CompareTo("1") == 0) {
                        isNotPaid = true;
                    }
                }
            }

            // Only voices of owned or free products are queued; locked voices are not downloaded
            // here.
            if(PlayerPrefs.HasKey(identity_product) || isNotPaid) {

                var downLoadAssetsBundle = new DownLoadAssetsBundle();
                downLoadAssetsBundle.url = "/res/" + GameConfig.VoiceFileDir + "/" + productsVoices[i].file_name;
                downLoadAssetsBundle.bundle_version = productsVoices[i].bundle_version;
                this.downLoadAssets.Add(downLoadAssetsBundle);
            }

        }

        // Started by name once both lists have been processed, so the queue is complete.
        StartCoroutine("startDownLoadAssets");

    }

    /// <summary>
    /// Walks the queue one bundle at a time. A non-null return means the bundle was already cached,
    /// so it is counted here. Otherwise the loop waits, updating the progress bar each frame, until
    /// assetDownLoadCallBack clears isDownLoading.
    /// </summary>
    public IEnumerator startDownLoadAssets () {

        needAssetBundleCount = downLoadAssets.Count;
        totalNeedAssetBundleCount = downLoadAssets.Count;

        foreach(DownLoadAssetsBundle downLoadAssetsBundle in downLoadAssets) {
            isDownLoading = true;
            print("startDownLoadAssets :: " + downLoadAssetsBundle.url);
            var bundle = abd.getAssetBundle(downLoadAssetsBundle.url , int.Parse( downLoadAssetsBundle.bundle_version) , new AssetBundleDownload.OnComplete(assetDownLoadCallBack));

            //キャッシュにすでにあった場合、コールバックは飛んでこないのでここ
            if (bundle != null) {

                isDownLoading = false;

                needAssetBundleCount--;

                if(needAssetBundleCount <= 0) {

                    isAssetBundleDownLoad = true;

                }
            }

            while (isDownLoading) {
                loadingPrefab.transform.Find("LoadingBar").FindChild("Slider").GetComponent<Slider>().value = abd.getProgress();
               
                // Number of the bundle being fetched. With 5 queued and 3 still needed, now_count
                // is 5 - 3 + 1 = 3, shown as "(3/5)".
                int now_count = totalNeedAssetBundleCount - needAssetBundleCount + 1;
                loadingPrefab.transform.Find("LoadingBar").FindChild("LoadingValue").GetComponent<Text>().text = "(" + now_count + "/" + totalNeedAssetBundleCount + ")";
                
                yield return null;
            }

        }

        //ダウンロードするものがない場合
        if(needAssetBundleCount <= 0) {
            // Covers an empty queue, where no bundle ever lowers the count.
            isAssetBundleDownLoad = true;
        }

        yield return null;
    }

    /// <summary>
    /// Only reports failures; setScrollView reads thumbnails from the getAssetBundle return value.
    /// </summary>
    public void setThumImageCallBack(bool status , WWW www) {
        if (!status) {
            var e = new ErrorPopUp ();
            e.viewSocketErrorPrefab();
            return;
        }
    }

    public void assetDownLoadCallBack(bool status , WWW www) {
        // Cleared before the status check so startDownLoadAssets moves on even after a failed
        // download; only successful downloads lower the remaining count.
        isDownLoading = false;

        if (!status) {
            var e = new ErrorPopUp ();
            e.viewSocketErrorPrefab();
            return;
        } 

        needAssetBundleCount--;

        if(needAssetBundleCount <= 0) {

            isAssetBundleDownLoad = true;

        }
    }
}
