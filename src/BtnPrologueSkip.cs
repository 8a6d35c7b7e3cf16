/*
 * Skip button that starts loading KabedonScene asynchronously on the first release. isTapped stops
 * later releases from starting the load again while it runs.
 */
using UnityEngine;

//プロローグシーン：スキップボタン
public class BtnPrologueSkip : MonoBehaviour {
	
	private SpriteRenderer MainSpriteRenderer;
	public Sprite StandbySprite; 
	public Sprite HoldSprite;	
	private bool isTapped;

	void Start () {
		MainSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		isTapped = false;
	}
	
	void Update () {	
	}

	void OnMouseDown() {
		this.transform.localScale = new Vector2 (0.95f, 0.95f);
		MainSpriteRenderer.sprite = HoldSprite;
	}
	//KabedonSceneに移る
	void OnMouseUp() {
		// After the first release, later presses leave the button in its pressed look, because the
		// restore runs only inside this check.
		if(isTapped == false){
		isTapped = true;
		this.transform.localScale = new Vector2 (1.00f, 1.00f);
		MainSpriteRenderer.sprite = StandbySprite;
		
		Application.LoadLevelAsync("KabedonScene");
		}
	}
}
