/// <summary>
/// Server addresses for the TW region, chosen by slot number.
/// </summary>
public class TWServerDomain : IServerDomain
{
	public string SERVER_1 { get { return "http://203.0.113.78"; } }
	public string SERVER_2 { get { return "http://203.0.113.80"; } }
	public string SERVER_3 { get { return "http://203.0.113.86"; } }
	public string SERVER_4 { get { return "https://tw-ios3.server.example"; } }
	public string SERVER_5 { get { return "https://tw-ios.server.example"; } }
}
