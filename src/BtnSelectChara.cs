/*
 * Stores the chosen character (1 or 2) in PlayerPrefs under SELECT_CHARA, then loads TopScene.
 * SelectNewChara loads RecommendScene and stores nothing.
 */
using UnityEngine;

public class BtnSelectChara : MonoBehaviour {

	//次選択画面へ移行
	public void SelectChara1(){
		PlayerPrefs.SetInt ("SELECT_CHARA", 1);
		Application.LoadLevelAsync ("TopScene");
	}
	//次選択画面へ移行
	public void SelectChara2(){
		PlayerPrefs.SetInt ("SELECT_CHARA", 2);
		Application.LoadLevelAsync ("TopScene");
	}

	//新規ユーザーシーンへ移行
	public void SelectNewChara(){
		Application.LoadLevelAsync ("RecommendScene");
	}
}
