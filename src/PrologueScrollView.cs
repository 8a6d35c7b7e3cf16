/*
 * Plays a prologue story line by line with a typewriter effect, then loads the next scene. Start
 * works out the product id, shows a loading prefab, and starts both the background bundle load and
 * the story request; the HTTP callback fills arrayStory and sets isStoryDownLoad. Update drives
 * playback only once the story is loaded and needAssetBundleCount is zero or below: it reveals one
 * more character per delay, a tap shows the full line, and a further tap moves on. After the last
 * line it resets a saved counter and loads the next scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class PrologueScrollView : MonoBehaviour {

    //開始後のデータ格納場所
    public GameObject ScrollContents;               //記事表示
    private HttpWrapper httpWrapper;

    // ストーリー必要アセット
    private bool isAssetBundleDownLoad;         //DL中か否か
    private int totalNeedAssetBundleCount;      //こちらで観測して格納
    /// <summary>
    /// Pending bundle downloads; each successful callback decrements it, and Update waits until it
    /// is zero or below.
    /// </summary>
    private int needAssetBundleCount;

    //前セーブデータを引き継ぐためにString
    private string selectedProductId;
    private TProduct[] products;

    private TStory[] arrayStory;

    public Text Story;           //UIで利用するセリフのText
    public Text CharaName;       //キャラ名
    public GameObject CharaNamePlate;       //キャラ名
    public GameObject btnTap;        //TapアニメーションをしているButton

    protected Animator btnAnim;             //TapアニメーションのAnimator

    private bool isStoryDownLoad;
    private bool isPrintStoryNow;           //1文字ずつ表示しているか
    private int lineNumber;                 //ストーリーのline	
    private int tmpLineNumber;              //ストーリーのline
    private bool isDownLoading;             //DL中か否か
    private bool isNextScene;               //ストーリー終了に使う			

    /// <summary>
    /// Characters of the current line shown so far; nextStory resets it to 0.
    /// </summary>
    private int length;                     //画面表示文字数カウント
    /// <summary>
    /// Seconds between characters; 0.03 gives about 33 characters per second.
    /// </summary>
    private float delay = 0.03f;            //画面表示最低周期
    private float nextTime;                 //画面表示した最新の時刻
    /// <summary>
    /// True once the current line is fully shown; Update then waits for a tap to advance instead of
    /// typing.
    /// </summary>
    private bool isNextStory;               //次ストーリーへ移る

    private List<DownLoadAssetsBundle> downLoadAssets;  //DLモジュール入れ物
    private GameObject loadingPrefab;       //LoadPrefab入れ物
    private AssetBundleDownload abd;        //AssetBundleDownloadクラス入れ物

    // Awake
    void Awake () {
        // BGMが被らないようにTOPのBGMを取り除く
        GameObject bgm = GameObject.Find("TOPBGM(Clone)");
        if (bgm != null)
        {
            Destroy (bgm);
        }
    }


    // Use this for initialization
    void Start () {

        // Charaの名前を見えなくする
        CharaNamePlate.SetActive(false);

        btnAnim = btnTap.GetComponent<Animator>();
        abd = GetComponent<AssetBundleDownload> ();
        totalNeedAssetBundleCount = 0;
        needAssetBundleCount = 0;

        selectedProductId = "1";    //とりあえず仮置き: Charaによらず1
        Debug.Log("selectedProductId::::" + selectedProductId);


        // A product id saved for the selected character takes priority; otherwise the id is
        // derived from the character id.
        if (PlayerPrefs.HasKey ("selectedProductId" + GameConfig.SelectCharaiD)) {
            Debug.Log("Proc1");
            selectedProductId = PlayerPrefs.GetString ("selectedProductId"+GameConfig.SelectCharaiD);
        } else {

            //試して計算 
            Debug.Log("Proc2");
            // Derived id = 1 + 4 × (character id − 1); e.g. character 1 gives "1", character 3
            // gives 1 + 8 = "9".
            int tempProduct = int.Parse(selectedProductId) + (4 * (GameConfig.SelectCharaiD - 1));
            selectedProductId = tempProduct.ToString();

        }

        Debug.Log("selectedProductId::::" + selectedProductId);


        //ここに読み込み中のポップが変数にはいる
        Loading loading = new Loading ();
        // The loading prefab stays on screen until the background is applied, and is destroyed in
        // setBackGround or its callback.
        loadingPrefab = loading.viewRandomLoadingPrefab ();

        //ダウンロードするAssets配列を宣言
        downLoadAssets = new List<DownLoadAssetsBundle> ();
        totalNeedAssetBundleCount = 0;

        abd = GetComponent<AssetBundleDownload> ();

        lineNumber = 0;
        tmpLineNumber = 0;
        isPrintStoryNow = false;

        StartCoroutine ("setBackGround", 1.0f);
        // The background load and the story request start together; getStory itself waits 2
        // seconds before sending.
        StartCoroutine("getStory", 10.0f);

    }
    
    // Update is called once per frame
    void Update () {

        // 文字表示中にタッチ（あるいはタッチパッド）したら強制的に最終，表示へ
        if (isStoryDownLoad && needAssetBundleCount <= 0 && lineNumber < arrayStory.Length)
        {

            // After a line is complete, a tap advances to the next one; isPrintStoryNow stays
            // false throughout this file, so this branch depends on isNextStory alone.
            if (isNextStory == true && isPrintStoryNow == false) {

                if (Input.GetMouseButtonDown (0)) {

                    isNextStory = false;
                    nextStory();

                    isPrintStoryNow = false;
                }

            }else{

                // 文字送り中の処理(DLしてないとき)
                if (isNextStory == false)
                {
                    // Typing continues only while the line is still incomplete.
                    typewriter ();
                }

                if (Input.GetMouseButtonDown (0)) 
                {
                    // A tap mid-line shows the whole line at once and marks it complete, so the
                    // next tap advances.
                    typewriterEnd ();
                }
            }
        }

        //(1s程度DL遅延からの)ストーリーレンジ
        if (isStoryDownLoad && needAssetBundleCount <= 0 && isNextScene == false && lineNumber >= arrayStory.Length) {    
            //重複防止          //指定line超えたらやる
            isNextScene = true;

            // The key is "NowWordsId" plus the product id, e.g. "NowWordsId5" for product 5.
            PlayerPrefs.SetInt ("NowWordsId" + selectedProductId, 0);   //voiceリセット

            //キスシーンへ行く
            Application.LoadLevelAsync("KabedonScene");

        }
    }


    //ストーリーの画像をDLしてくる
    public void setThumImageCallBack(bool status, WWW www){
        if (status == false) {
            //エラーが発生しました。アプリを起動しなおしてください。
            ErrorPopUp popup = new ErrorPopUp ();
            popup.viewSocketErrorPrefab ();
            return;
        }
    
        needAssetBundleCount--;
    }

    //パスの確立
    public void setBackGround ()
    {
		isDownLoading = true;

        // The bundle path is built from the product id, e.g. product 5 gives "voice_5_bg"; a
        // bundle returned here is applied at once, while the OnComplete callback applies one
        // delivered through it.
        AssetBundle ab = abd.getAssetBundle ("/res/" + GameConfig.AssetBundleDir + "/voice_" + selectedProductId + "_bg", 1, new AssetBundleDownload.OnComplete (assetBackGroundLoadCallBack));

        if (ab) {
            isDownLoading = false;
            Destroy (loadingPrefab);
            Sprite texture = ab.Load (ab.mainAsset.name, typeof(Sprite)) as Sprite;
            // The sprite goes onto the scene object named voice_1_bg, whatever the product id.
            SpriteRenderer img = GameObject.Find("voice_1_bg").GetComponent<SpriteRenderer>();
            img.sprite = texture;
        }
    }


    //OHENJI
    public void assetBackGroundLoadCallBack (bool status, WWW www)
    {
        Debug.Log("############assetBackGroundLoadCallBack:::::assetBackGroundLoadCallBack");
        if (status == false) {
            //エラーが発生しました。アプリを起動しなおしてください。
            ErrorPopUp popup = new ErrorPopUp ();
            popup.viewSocketErrorPrefab ();
            return;
        }
        // Counts this bundle as done before applying its sprite.
        needAssetBundleCount--;
        Sprite texture = www.assetBundle.Load (www.assetBundle.mainAsset.name, typeof(Sprite)) as Sprite;
        SpriteRenderer img = GameObject.Find("voice_1_bg").GetComponent<SpriteRenderer>();
        img.sprite = texture;
        isDownLoading = false;
        Destroy (loadingPrefab);
    }

    //ストーリーを得る
    IEnumerator getStory ()
    {
        yield return new WaitForSeconds (2.0f);
		Debug.Log("selectedProductId:::" + selectedProductId);

        Config config = new Config ();
        httpWrapper = GameObject.Find ("Controller").GetComponent<HttpWrapper> ();
        // The reply is handled by OnHttpRequestFinished.
        httpWrapper.GET (config.getSiteUrl () + "/" + GameConfig.ApiFileDir + "/t_story.php?product_id=" + selectedProductId, this.OnHttpRequestFinished);
        yield return null;
    }

    //OHENJI
    private void OnHttpRequestFinished(bool status, WWW www){

        if (status == false) {
            //エラーが発生しました。アプリを起動しなおしてください。
            ErrorPopUp popup = new ErrorPopUp ();
            popup.viewSocketErrorPrefab ();
            return;
        }

        // Parses the reply as a TStory array; with an empty array Update goes straight to the
        // scene change, since lineNumber 0 is not below length 0.
        arrayStory = JsonMapper.ToObject<TStory[]>(www.text);
        // The first line's speaker is shown as nextStory shows the later ones.
        if (arrayStory.Length > 0 && arrayStory [0].name.Length > 0) {
            CharaNamePlate.SetActive (true);
            CharaName.text = arrayStory [0].name;
        }
        // Set last, so Update never acts on the flag before arrayStory is assigned.
        isStoryDownLoad = true;
    }


    //一文字表示
    void typewriter () {

        // 待機時間（delay）以上の経過時間（Time.time - nextTime）があるなら、次の文章を表示する
        if (Time.time > nextTime || nextTime == 0.0f)
        {
            // For a 5-character line, five ticks show 1 to 5 characters; the sixth tick finds
            // length equal to 5 and marks the line complete.
            if (length < arrayStory[lineNumber].words.Length)
            {
                length++;
            }
            else
            {
                    isNextStory = true;
            }


            Story.text = arrayStory[lineNumber].words.Substring(0, length);

            // The next character is due delay seconds from now; a nextTime of 0 lets the first
            // character show at once.
            nextTime = Time.time + delay;
        }

    }

    //文章終了
    void typewriterEnd () {
        isNextStory = true;
        btnAnim.SetBool ("isTapButton", true);
        Story.text = arrayStory[lineNumber].words;
    }


    /// <summary>
    /// 次のストーリーへ移行します
    /// </summary>
    void nextStory () {
        length = 0;
        isNextStory = false;
        // The line index is advanced through tmpLineNumber, and lineNumber always takes its value,
        // so the clamp just before the copy never has any effect.
        tmpLineNumber ++;

        if (lineNumber > arrayStory.Length) {
            lineNumber = arrayStory.Length - 1;
        }

        lineNumber = tmpLineNumber;


        // Past the last line nothing changes here; Update then sees lineNumber at the story length
        // and changes scene.
        if (lineNumber < arrayStory.Length)
        {
            //テキストに名前が入ってないならば
            if (arrayStory [lineNumber].name.Length < 1) {
                CharaNamePlate.SetActive (false);
                CharaName.text = string.Empty;
            } else {
                CharaNamePlate.SetActive (true);

				try {
					CharaName.text = arrayStory[lineNumber].name;
				} catch {

				}
			}

		}
    }
}
