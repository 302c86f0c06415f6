namespace APIClass
{
	/// <summary>
	/// Daily master data as the exchange pop-up receives it.
	/// </summary>
	public class Master_Data_Daily
	{
		/// <summary>
		/// An item's exchange data: sale_price universal fragments per item.
		/// </summary>
		public class Item_Data
		{
			public int sale_price;
		}
	}
}
