namespace ENUM
{
	/// <summary>
	/// Area of a stage; the numbers are the master Stage_Data.type values (1 normal, 2 elite,
	/// 991..997 the daily areas).
	/// </summary>
	public enum AreaType
	{
		Normal = 1,
		Elite = 2,
		Daily1 = 991,
		Daily2 = 992
	}
}
