/*
 * Holds the selected character, read from PlayerPrefs and 0 when unset, plus folder names.
 */
using UnityEngine;

public class GameConfig {
	//選択中のキャラ（SplashScene・BtnSelectCharaが保存）
	public static int SelectCharaiD {
		get { return PlayerPrefs.GetInt ("SELECT_CHARA"); }
	}

	public const string ApiFileDir = "api";				//APIのフォルダ
	public const string AssetBundleDir = "assets_v1";	//アセットバンドルのフォルダ
	public const string VoiceFileDir = "voice_v1";		//ボイスのフォルダ
}
