/// <summary>
/// One store entry: canBuy is "OK" when the item may be bought, else reasonKey names the reason's text.
/// </summary>
public struct ShopItem
{
	public int itemID;
	public string canBuy;
	public string reasonKey;
}
