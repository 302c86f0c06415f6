namespace ENUM
{
	/// <summary>
	/// Shops; the number is the shop type the server knows (Player_Shop_Info asks for 6, the
	/// travel shop).
	/// </summary>
	public enum SHOP_STORE_TYPE
	{
		Normal = 1,
		HonorGold = 2,
		HonorSilver = 3,
		Guild = 4,
		Equip = 5,
		Travel = 6
	}
}
