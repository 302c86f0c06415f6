using UnityEngine;

/// <summary>
/// Build settings for the HK store package; serverType 2, shared with the iOS HK build.
/// </summary>
public class HKBuildVersion : IBuildVersion
{
	#region implemented abstract members of IBuildVersion

	public string packageName {
		get {
			return "com.a.one.nnhk";
		}
	}

	public string name {
		get {
			return "異世界之絆(港)";
		}
	}

	public string version {
		get {
			return "1.1.0";
		}
	}

	/// <summary>
	/// Build number paired with version; this HK package is at 5 for version 1.1.0.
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
