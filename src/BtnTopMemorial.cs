/*
 * Sprite button with press feedback. On release it restores its look, shows a random loading
 * screen and loads MemorialScene asynchronously.
 */
using UnityEngine;

public class BtnTopMemorial : MonoBehaviour {

	private SpriteRenderer MainSpriteRenderer;
	public Sprite StandbySprite; //"ボタン未押下の画像"  
	public Sprite HoldSprite;	//"ボタン押下の画像"  
	// Use this for initialization
	void Start () {
		MainSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();	//競合回避
	}
	
	// Update is called once per frame
	void Update () {	
	}

	void OnMouseDown() {
		this.transform.localScale = new Vector2 (0.95f, 0.95f);
		MainSpriteRenderer.sprite = HoldSprite;
		
	}
	//想い出シーンへ移行
	void OnMouseUp() {
		this.transform.localScale = new Vector2 (1.00f, 1.00f);
		MainSpriteRenderer.sprite = StandbySprite;
		
		// The loading screen goes up first because the scene loads asynchronously and the current
		// scene stays visible in the meantime.
		Loading loading = new Loading ();
		loading.viewRandomLoadingPrefab ();
		
		Application.LoadLevelAsync("MemorialScene");
	}
}
