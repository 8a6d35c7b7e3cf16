/// <summary>
/// Lists three shop kinds, valued 0, 1 and 2 in order.
/// </summary>
public enum ShopType {
	ITEM,
	ADS,
	DETAIL_ADS
}
