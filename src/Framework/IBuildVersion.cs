/// <summary>
/// Per-store build settings (package, version, platform ids, server region: 1 TW, 2 HK, 3 JP).
/// </summary>
public interface IBuildVersion
{
	string packageName { get; }
	string name { get; }
	string version { get; }
	int buildVersion { get; }
	string appID { get; }
	string galletecAppName { get; }
	string galletecAppID { get; }
	string fbID { get; }
	int serverType { get; }
}
