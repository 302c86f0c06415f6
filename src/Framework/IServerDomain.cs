/// <summary>
/// Server-list addresses of one region, by slot.
/// </summary>
public interface IServerDomain
{
	string SERVER_1 { get; }
	string SERVER_2 { get; }
	string SERVER_3 { get; }
	string SERVER_4 { get; }
	string SERVER_5 { get; }
}
