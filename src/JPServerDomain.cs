/// <summary>
/// Returns five fixed server base URLs through IServerDomain: the first three are plain HTTP by
/// numeric host (one with a port), the last two HTTPS by host name.
/// </summary>
public class JPServerDomain : IServerDomain
{
	public string SERVER_1 { get { return "http://203.0.113.78:8001"; } }
	public string SERVER_2 { get { return "http://203.0.113.108"; } }
	public string SERVER_3 { get { return "http://203.0.113.86"; } }
	public string SERVER_4 { get { return "https://jp-ios.server.example"; } }
	public string SERVER_5 { get { return "https://jp-gs01.server.example"; } }
}
