using UnityEngine;

/// <summary>
/// Build settings for the iOS HK package; same display name, platform app name and serverType 2 as
/// the HK build.
/// </summary>
public class IOS_HKBuildVersion : IBuildVersion
{
	#region implemented abstract members of IBuildVersion

	public string packageName {
		get {
			return "com.i.one.nnhk";
		}
	}

	public string name {
		get {
			return "異世界之絆(港)";
		}
	}

	public string version {
		get {
			return "1.2.0";
		}
	}

	/// <summary>
	/// This iOS HK build is at 17 for version 1.2.0, numbered separately from the HK build.
	/// </summary>
	public int buildVersion {
		get {
			return 17;
		}
	}

	public string appID {
		get {
			return "YOUR_APP_ID";
		}
	}

	public string galletecAppName {
		get {
			return "NNHK";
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
            return 2;
        }
    }

    #endregion
}
