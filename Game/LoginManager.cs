using System.Collections;
using UnityEngine;
using MelbeTix;

/// <summary>
/// Runs the login window's account requests (login, serial activation, serial reminder) and keeps their
/// status text. A login, from the window, the saved session or the demo button, tells every object that
/// handles OnLoginSuccess and then loads the next level; a failed one tells OnLoginFailure, a logout
/// OnLogout.
/// </summary>
public class LoginManager : MonoBehaviour
{
	private static LoginManager instance;
	private static bool loggingIn;
	private static bool cannotConnect;
	private static string statusMessage = string.Empty;
	
	public static LoginManager Instance
	{
		get { return instance; }
	}
	
	/// <summary>
	/// True while a request is waiting for its reply.
	/// </summary>
	public static bool LoggingIn
	{
		get { return loggingIn; }
	}
	
	/// <summary>
	/// True when the last request got no reply, or start-up fell back to the saved offline login.
	/// </summary>
	public static bool CannotConnect
	{
		get { return cannotConnect; }
	}
	
	public static string StatusMessage
	{
		get { return statusMessage; }
	}
	
	void Awake ()
	{
		instance = this;
		loggingIn = false;
		cannotConnect = false;
		statusMessage = string.Empty;
	}
	
	IEnumerator Start ()
	{
		while (!MuseConfig.Initialized)
			yield return 0;
		
		cannotConnect = MuseConfig.Offline;
		
		// The saved session (or, offline, the saved reply) has already signed the user in.
		if (SolraLio.User != null)
			Succeed();
	}
	
	public static void Login (string username, string password)
	{
		instance.StartCoroutine(SigningIn(Sending(SolraLio.Login(username, password), "Logging in...")));
	}
	
	public static void LoginAsGuest ()
	{
		statusMessage = string.Empty;
		Succeed();
	}
	
	public static void Logout ()
	{
		MuseUserData.ClearLocalUser();
		statusMessage = string.Empty;
		Tell("OnLogout");
	}
	
	/// <summary>
	/// Registers the serial to an existing account, or to a new one made from the username and both
	/// passwords; once it is accepted the user logs in.
	/// </summary>
	public static void Activate (string serial, string username, string password, string password2, bool existingAccount)
	{
		// Kept at once so the window reopens at the account stage if the game closes before it is done.
		PlayerPrefs.SetString("SerialCode", serial);
		
		WWW request = existingAccount ? SolraLio.ActivateSerialCode(serial, username, password) : SolraLio.ActivateSerialCode(serial, username, password, password2);
		instance.StartCoroutine(Activating(Sending(request, "Activating your serial code..."), username, password));
	}
	
	public static void SendReminderEmail (string address)
	{
		instance.StartCoroutine(Reminding(Sending(SolraLio.ResendSerialNumber(address), "Sending..."), address));
	}
	
	public static void ClearStatus ()
	{
		statusMessage = string.Empty;
	}
	
	private static WWW Sending (WWW request, string status)
	{
		loggingIn = true;
		statusMessage = status;
		return request;
	}
	
	/// <summary>
	/// Reads a reply and shows what went wrong; null when the server could not be reached.
	/// </summary>
	private static MuseResponse Received (WWW request)
	{
		loggingIn = false;
		MuseResponse response = MuseResponse.Handle(request);
		cannotConnect = response == null;
		
		if (response == null)
			statusMessage = "Cannot connect to SolraLio.com. Please check your internet connection.";
		else if (!response.Success)
			statusMessage = response.ErrorMessage;
		else
			statusMessage = string.Empty;
		
		return response;
	}
	
	private static IEnumerator SigningIn (WWW request)
	{
		yield return request;
		
		MuseResponse response = Received(request);
		
		if (response != null && SolraLio.LoginHandler(response))
			Succeed();
		else
			Tell("OnLoginFailure");
	}
	
	private static IEnumerator Activating (WWW request, string username, string password)
	{
		yield return request;
		
		MuseResponse response = Received(request);
		
		if (response != null && response.Success)
			Login(username, password);
	}
	
	private static IEnumerator Reminding (WWW request, string address)
	{
		yield return request;
		
		MuseResponse response = Received(request);
		
		if (response != null && response.Success)
			statusMessage = "Your serial code has been sent to " + address + ".";
	}
	
	private static void Succeed ()
	{
		Tell("OnLoginSuccess");
		instance.StartCoroutine(MuseConfig.Instance.LoadNextLevel());
	}
	
	private static void Tell (string message)
	{
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
			go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
