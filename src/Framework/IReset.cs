/// <summary>
/// A pooled row that puts itself back to its first state; PoolManager calls it when the row is
/// taken out of the pool again.
/// </summary>
public interface IReset
{
	void Reset();
}
