using UnityEngine;

/// <summary>
/// Build settings for the JP package; shares serverType 3 and the platform app name NNJP with the
/// iOS JP build.
/// </summary>
public class JPBuildVersion : IBuildVersion
{
	#region implemented abstract members of IBuildVersion

	public string packageName {
		get {
			return "com.a.one.nnjp";
		}
	}

	public string name {
		get {
			return "姫神召喚";
		}
	}

	/// <summary>
	/// Version 1.0.0 here while the iOS JP build is at 1.1.0; both use build 7.
	/// </summary>
	public string version {
		get {
			return "1.0.0";
		}
	}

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
