using UnityEngine;

/// <summary>
/// Build settings for the TW package; shares serverType 1 and the platform app name NNT with the
/// iOS TW build.
/// </summary>
public class TWBuildVersion : IBuildVersion
{
	#region implemented abstract members of IBuildVersion

	public string packageName {
		get {
			return "com.a.one.nnt";
		}
	}

	public string name {
		get {
			return "異世界之絆";
		}
	}

	public string version {
		get {
			return "1.2.0";
		}
	}

	/// <summary>
	/// Build 5 for version 1.2.0; the iOS TW build uses 19 for the same version.
	/// </summary>
	public int buildVersion {
		get {
			return 5;
		}
	}

	public string appID {
		get {
			return "YOUR_APP_ID";
		}
	}

	public string galletecAppName {
		get {
			return "NNT";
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
            return 1;
        }
    }

    #endregion
}
