/*
 * Holds story fields, priority included, as public strings with no behaviour.
 */
using SQLite4Unity3d;

public class TStory
{
	public string story_id;// ストーリーID
	public string product_id;// プロダクトID
	public string name;
	public string words;
	public string priority;
}
