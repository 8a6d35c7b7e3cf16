/*
 * Holds user fields as public strings, including dates and the is_push flag.
 */
using SQLite4Unity3d;

public class TUser
{
	public string user_id;// ユーザーID
	public string uuid;
	public string device_token;
	public string entry_date;// 登録日時
	public string last_access;// 最終アクセス日時
	public string is_push;// プッシュ通知の可否

}
