using UnityEngine;
using System.Collections;
using MelbeTix;

/// <summary>
/// Waits for configuration and a user, then logs, writes and re-reads the saved float and int
/// values.
/// </summary>
public class UserDataTest : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		
		// Yields one frame at a time until MelbeTix is ready, since the user data does not exist
		// until then.
		while (!MuseConfig.Initialized || SolraLio.User == null)
			yield return 0;
		
		Debug.Log(SolraLio.User);
		Debug.Log(SolraLio.Game);
		Debug.Log(SolraLio.User.Id);

		Debug.Log(SolraLio.UserData.GetFloat("FloatTest"));
		Debug.Log(SolraLio.UserData.GetInt("IntTest"));
		SolraLio.UserData.SetInt("IntTest", 100);
		SolraLio.UserData.Update();
		// The random part makes each run write a different float, so a successful save shows up on
		// the next run.
		SolraLio.UserData.SetFloat("FloatTest", 10.75f + UnityEngine.Random.value);
		SolraLio.UserData.Update();
		Debug.Log(SolraLio.UserData.GetFloat("FloatTest"));
		Debug.Log(SolraLio.UserData.GetInt("IntTest"));
	}
}
