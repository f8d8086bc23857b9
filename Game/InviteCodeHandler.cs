using UnityEngine;

/// <summary>
/// Holds the invite code the web page hands to the player (SendMessage "SetInviteCode"); the multiplayer client joins
/// that lobby once connected.
/// </summary>
public class InviteCodeHandler : MonoBehaviour {
	public static string inviteCode = string.Empty;
	
	void SetInviteCode(string code) {
		inviteCode = code;
	}
}
