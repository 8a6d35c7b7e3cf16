/*
 * Holds voice fields as public strings, even the is_shake flag.
 */
using SQLite4Unity3d;

public class TProductVoice
{
	public string product_voice_id;// ボイスID
	public string product_id;// プロダクトID
	public string title;
	public string file_name;// 利用する音声ファイル名
	public string is_shake;// シェイク検知区間であるかどうか
	public string bundle_version;
}
