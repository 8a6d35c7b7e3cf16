/*
 * Sprite button with press feedback that opens PointDetailScene on release. transionPointDetail
 * loads the same scene for other callers without touching scale or sprite.
 */
using UnityEngine;

public class BtnPointInfo : MonoBehaviour {
	
	private SpriteRenderer MainSpriteRenderer;
	public Sprite StandbySprite; //"ボタン未押下の画像"  
	public Sprite HoldSprite;	//"ボタン押下の画像"  
	
	// Use this for initialization
	void Start () {
		// Cached in Start; OnMouseDown and OnMouseUp swap this renderer's sprite.
		MainSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();	//競合回避
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//ポイント利用内容表示画面へ遷移する
	public void transionPointDetail() {

		Application.LoadLevel("PointDetailScene");
	}
	//Btn押したとき
	void OnMouseDown() {
		this.transform.localScale = new Vector2 (0.95f, 0.95f);
		MainSpriteRenderer.sprite = HoldSprite;
	}
	//ポイント利用内容表示画面へ遷移する
	void OnMouseUp() {
		this.transform.localScale = new Vector2 (1.00f, 1.00f);
		MainSpriteRenderer.sprite = StandbySprite;
			
		Application.LoadLevel("PointDetailScene");
	}

}
