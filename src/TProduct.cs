using SQLite4Unity3d;

/// <summary>
/// Every field is a string, so price must be parsed before any arithmetic or comparison.
/// </summary>
public class TProduct
{
	public string product_id;// プロダクトID
	public string title;// タイトル
	public string discription;// 説明文
	public string thum_image;// サムネイル画像名
	public string thum_image_big;// サムネイル画像名（大）
	public string prolouge_txt;// プロローグ文
	public string price;// 価格
	public string identity_product;
	public string item_kind;// プロダクトの種類
	public string bundle_version;
	public string entry_date;// 登録日時
}
