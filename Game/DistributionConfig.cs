using UnityEngine;

/// <summary>
/// The scene's distribution settings: which release this build is and how its login works.
/// DistributionLogin reads the fields; SteamBehaviour reads isSteam through the static IsSteam.
/// </summary>
public class DistributionConfig : MonoBehaviour
{
	public bool isSteam = false;
	public bool networkEnabled = true;
	public bool defaultFullVersion = false;
	public bool enableSerialRegistration = false;
	public bool enableStandaloneDemo = false;
	
	/// <summary>
	/// The isSteam of the scene's DistributionConfig; false when the scene has none.
	/// </summary>
	public static bool IsSteam
	{
		get
		{
			DistributionConfig config = FindObjectOfType(typeof(DistributionConfig)) as DistributionConfig;
			return config != null && config.isSteam;
		}
	}
}
