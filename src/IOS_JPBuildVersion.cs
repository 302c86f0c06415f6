using UnityEngine;

/// <summary>
/// Build settings for the iOS JP package; shares the platform app name NNJP and serverType 3 with
/// the JP build.
/// </summary>
public class IOS_JPBuildVersion : IBuildVersion
{
	#region implemented abstract members of IBuildVersion

	public string packageName {
		get {
			return "com.i.one.nnjp";
		}
	}

	public string name {
		get {
			return "姫神召喚";
		}
	}

	public string version {
		get {
			return "1.1.0";
		}
	}

	/// <summary>
	/// Build 7 for version 1.1.0; the JP build also uses 7, but with version 1.0.0.
	/// </summary>
	public int buildVersion {
		get {
			return 7;
		}
	}

	public string appID {
		get {
			return "YOUR_APP_ID";
		}
	}

	public string galletecAppName {
		get {
			return "NNJP";
		}
	}

	public string galletecAppID {
		get {
			return "YOUR_PLATFORM_APP_ID";
		}
	}

	public string fbID {
		get {
			return "YOUR_FACEBOOK_APP_ID";
		}
	}

    public int serverType
    {
        get
        {
            return 3;
        }
    }

    #endregion
}
