/// <summary>
/// Pooled object state, from abandoned to prepared to occupied.
/// </summary>
public enum RECYCLE_STATE
{
	ABANDONED = 0,
	PREPARED,
	OCCUPIED,
}
