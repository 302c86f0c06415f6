using UnityEngine;

/// <summary>
/// Build settings for the iOS TW package; shares the platform app name NNT and serverType 1 with
/// the TW build.
/// </summary>
public class IOS_TWBuildVersion : IBuildVersion
{
	#region implemented abstract members of IBuildVersion

	public string packageName {
		get {
			return "com.i.one.nnt";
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
	/// Build 19 for version 1.2.0, numbered separately from the TW build's 5.
	/// </summary>
	public int buildVersion {
		get {
			return 19;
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
