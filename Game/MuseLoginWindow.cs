/*
 * Draws a full-screen login or serial-registration window in standalone builds, and a small
 * welcome or logout widget in a screen corner once the window is closed. OnGUI waits for
 * MuseConfig.Initialized, then draws either the window, whose contents LoginPopup picks by
 * serialRegistrationEnabled and regStage, or the corner widget. Buttons pass credentials, serial
 * codes and reminder addresses to LoginManager. Its LoggingIn flag disables controls while a
 * request runs, and its StatusMessage is shown under each form. OnLoginSuccess closes the window,
 * OnLogout reopens it, and a static flag lets only the first Awake keep the window open.
 */
using UnityEngine;
using System.Text;
using MelbeTix;

public class MuseLoginWindow : MonoBehaviour
{
	
	public bool serialRegistrationEnabled = false;
	public bool standaloneDemoEnabled = false;
	
	/// <summary>
	/// Serial leads to Account (new or existing account) or to Reminder, and Back from either of
	/// those returns to Serial.
	/// </summary>
	public enum RegistrationStage
	{
		Serial,
		Account,
		Reminder
	}
	
	public bool showLoginButton = true;
	
	public GUISkin assignSkin = null;
	
	private Rect userDataRect = new Rect(0f, 0f, 500f, 80f);
	
	/// <summary>
	/// Static, so it stays false for every instance created after the first Awake, such as copies
	/// in later levels.
	/// </summary>
	private static bool initialAwake = true;
	private static MuseLoginWindow _instance;
	
	private RegistrationStage regStage = RegistrationStage.Serial;
	
	/// <summary>
	/// True when the serial is attached to an existing account; this hides the second password
	/// field and drops it from EnableActivation.
	/// </summary>
	private bool registerExistingAccount = false;
	
	private MuseWindow loginWindow = new MuseWindow(new Rect(0f, 0f, 700f, 400f), "label");
	
	private string username = string.Empty;
	private string password = string.Empty;
	private string password2 = string.Empty;
	
	private string serial = string.Empty;
	private string reminderAddress = string.Empty;
	
	public static MuseLoginWindow Instance
	{
		get { return _instance; }
	}

	public static bool IsOpen
	{
		get { return Instance != null && Instance.enabled && Instance.loginWindow.IsOpen; }
	}
	
	/// <summary>
	/// Gates Finish: no request in flight, and serial, username and password all filled, with the
	/// repeated password required only for a new account.
	/// </summary>
	private bool EnableActivation
	{
		get
		{
			return !LoginManager.LoggingIn && 
				serial.Length > 0 &&
				username.Length > 0 &&
				password.Length > 0 &&
				(registerExistingAccount || password2.Length > 0);
		}
	}
	
	void Awake ()
	{		
		_instance = this;
		
		loginWindow.Vertical = MuseWindow.Position.Center;
		loginWindow.Horizontal = MuseWindow.Position.Center;
		loginWindow.Function = LoginPopup;
		loginWindow.layering = MuseWindow.Depth.Front;
		
		// Disabling the component stops Unity from calling OnGUI and Update, so nothing from this
		// window is drawn outside standalone builds.
		if(!MuseConfig.IsStandalone)
		{
			//logging in only needed in standalone
			Debug.Log("No login needed in web player");
			enabled = false;
			loginWindow.Close();
		}
		else
		{
			if(initialAwake)
			{
				// Restores a previously stored serial; when one is present, the window opens on
				// the Account stage in existing-account mode.
				if(serialRegistrationEnabled)
				{
					serial = PlayerPrefs.GetString("SerialCode", string.Empty);
					
					//go right to the account creation if a user has a serial key (to guard against accidental window closing)
					if(serial.Length > 0)
					{
						regStage = RegistrationStage.Account;
						registerExistingAccount = true;
					}
				}
			}
			else
			{
				// We don't want the game modal window to come up every time we load a level
				loginWindow.Close();
			}
		}
		
		// Cleared in every branch, including the web player, so only the first Awake in the
		// session can leave the window open.
		initialAwake = false;
	}
	
	void OnGUI ()
	{		
		GUI.skin = assignSkin;
		
		if(!MuseConfig.Initialized)
		{
			// do not draw window until initialization is complete
			return;
		}
		
		if (loginWindow.IsOpen)
			loginWindow.Draw();
		
		else if (showLoginButton)
		{
			// Right-aligns the 500-pixel widget area; on a 1280-pixel-wide screen its x becomes
			// 780.
			userDataRect.x = Screen.width - userDataRect.width;
			GUILayout.BeginArea(userDataRect);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			
			// The checks run in this order, so an offline state wins over a login in progress,
			// which wins over a signed-in user; only the guest branch offers a button that opens
			// the window.
			if (LoginManager.CannotConnect)
			{
				if(SolraLio.User != null)
					GUILayout.Label(MuseText.Welcome + SolraLio.User.Name + " (offline)", "LoginWelcome");
				else
					GUILayout.Label("Offline", "LoginWelcome");
			}
			else if (LoginManager.LoggingIn)
			{
				GUILayout.Label("Logging in to Muse...", "LoginWelcome");
			}
			else if (SolraLio.User != null)
			{
				GUILayout.Label(MuseText.Welcome + SolraLio.User.Name, "LoginWelcome");
				
				if (GUILayout.Button(string.Empty, "MuseLogoutWidget"))
				{
					LoginManager.Logout();
				}
			}
			else
			{
				GUILayout.Label(MuseText.Welcome + "Guest", "LoginWelcome");
				
				if (GUILayout.Button(string.Empty, "MuseWidget"))
				{
					loginWindow.Open();
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}
	
	void Update ()
	{	
		if (loginWindow.IsOpen)
		{
			// Resized every frame while open, so the window follows resolution changes.
			loginWindow.windowRect = new Rect(0, 0, Screen.width, Screen.height);
		}
	}
	
	/// <summary>
	/// First serial-registration stage, where the serial is typed; from here the user picks between
	/// creating an account, using an existing one, or asking for a reminder.
	/// </summary>
	private void SerialCodeBlock ()
	{
		GUILayout.Label("Enter your Serial Code", "LoginHeaders");
		GUILayout.Space(10f);
		
		GUILayout.Label("Please enter your serial code and register a username and password (or login with your existing account).", "WelcomeText");
			
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal(GUILayout.Width(340f));
		{
			GUILayout.Label("Serial Code", "LoginHeaders");
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("I forgot this", "ForgotText"))
			{
				regStage = RegistrationStage.Reminder;
			}
		}
		GUILayout.EndHorizontal();
		
		serial = GUILayout.TextField(serial, 200, "LoginTextBox", GUILayout.Width(340f), GUILayout.MinHeight(40f));
		
		GUILayout.Space(20f);
		
		// Both account buttons stay disabled until a serial is typed; GUI.enabled applies to every
		// control drawn until it is reset below.
		GUI.enabled = serial.Length > 0;
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("Create a username & password", "GreenButton", GUILayout.ExpandWidth(false)))
		{
			registerExistingAccount = false;
			regStage = RegistrationStage.Account;
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("I already have a\n SolraLio account", "GrayButton"))
		{
			registerExistingAccount = true;
			regStage = RegistrationStage.Account;
		}
		GUILayout.EndHorizontal();
		
		GUI.enabled = true;
		
		GUILayout.FlexibleSpace();
		
		if(standaloneDemoEnabled)
		{
			// state switch for playing as guest (demo)
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUI.enabled = !LoginManager.LoggingIn;
			if (GUILayout.Button("No thanks, I'll play the DEMO version", "GrayButton"))
			{
				LoginManager.LoginAsGuest();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}
	
	/// <summary>
	/// Account stage that collects a username and password, plus a repeat password for a new
	/// account, and submits them with the serial to LoginManager.Activate.
	/// </summary>
	private void UnlockAccountBlock ()
	{
		int textWidth = 320;
		
		if(registerExistingAccount)
			GUILayout.Label("Login with your Muse account", "LoginHeaders");
		else 
		{
			// A new account shows two password fields side by side, so each is 150 pixels wide:
			// 150 + 20 spacing + 150 fills the 320-pixel column.
			textWidth = 150;
			GUILayout.Label("Create an account", "LoginHeaders");
		}
		
		GUILayout.Label("Your account is used to conveniently manage and", "WelcomeText");
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("track your purchased games from ", "WelcomeText");
		if(GUILayout.Button("SolraLio.com", "WelcomeLink"))
		{
			Application.OpenURL(SolraLio.BasePath);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20f);
		
		GUILayout.Label("Username", "LoginHeaders");
		username = GUILayout.TextField(username, 200, "LoginTextBox", GUILayout.Width(320f), GUILayout.MinHeight(40f));
		
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Password", "LoginHeaders");
		
		if(registerExistingAccount)
		{
			if(GUILayout.Button("Forget your password?", "ForgotText"))
			{
				// we cannot generally get the serial key from this username
				// but we can go to the forgot password URL (SolraLio login panel)
				Application.OpenURL(SolraLio.BasePath);
			}
		}
		GUILayout.EndHorizontal();
		password = GUILayout.PasswordField(password, '*', 200, "LoginTextBox", GUILayout.Width(textWidth), GUILayout.MinHeight(40f));
		GUILayout.EndVertical();
		
		GUILayout.Space(20f);
		
		if(!registerExistingAccount)
		{
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			GUILayout.Label("again", "LoginHeaders");
			GUILayout.EndHorizontal();
			password2 = GUILayout.PasswordField(password2, '*', 200, "LoginTextBox", GUILayout.Width(textWidth), GUILayout.MinHeight(40f));
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal();
		
		if (GUILayout.Button("Back", "GrayButton"))
		{
			// Clears LoginManager's status so a message from this stage does not carry over to the
			// serial stage.
			LoginManager.ClearStatus();
			regStage = RegistrationStage.Serial;
		}
		
		GUILayout.FlexibleSpace();
		
		// Finish stays disabled until EnableActivation holds; the reset after the row re-enables
		// the controls drawn later.
		GUI.enabled = EnableActivation;
		
		if (GUILayout.Button("Finish", "LoginButton", GUILayout.ExpandWidth(false)))
		{
			LoginManager.Activate(serial, username, password, password2, registerExistingAccount );
		}
		
		GUILayout.EndHorizontal();
		
		GUI.enabled = true;
	}
	
	/// <summary>
	/// Plain login form used when serial registration is off: username, password, quit, login and,
	/// optionally, a demo button.
	/// </summary>
	private void LoginBlock ()
	{
		GUILayout.Label(string.Empty, "LoginToMuse");
		
		GUILayout.BeginHorizontal();
		
		GUILayout.Space(20f);
		
		GUILayout.BeginVertical();
		
		if (SolraLio.Game != null)
			GUILayout.Label("Please enter your SolraLio.com username and password to activate your copy of " + SolraLio.Game.Title + ".", "WelcomeText");
		
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20f);
		
		GUI.enabled = !LoginManager.LoggingIn;
		
		// Enter is handled before the text fields are drawn and the event is then consumed, so it
		// submits the form like the Login button instead of reaching a field. It still does
		// nothing while a request runs or either field is empty.
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter || Event.current.character == '\n' || Event.current.character == '\r' || Event.current.character == (char)3)
			{
				if(!LoginManager.LoggingIn && username != string.Empty && password != string.Empty)
				{
					LoginManager.Login(username, password);
				}
				Event.current.Use();
			}
		}
		
		GUILayout.Label(MuseText.Username, "LoginHeaders");
		username = GUILayout.TextField(username, 200, "LoginTextBox", GUILayout.Width(320f), GUILayout.MinHeight(40f));
		
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal();
		
		GUILayout.Label(MuseText.Password, "LoginHeaders");
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(MuseText.ForgotYourPassword, "ForgotText"))
		{
			Application.OpenURL(SolraLio.BasePath);
		}
		
		GUILayout.EndHorizontal();
		password = GUILayout.PasswordField(password, '*', 200, "LoginTextBox", GUILayout.Width(320f), GUILayout.MinHeight(40f));
		GUILayout.Space(20f);
		GUILayout.BeginHorizontal();
		
		GUI.enabled = !LoginManager.LoggingIn;
		
		if (GUILayout.Button(MuseText.Quit, "QuitButton"))
		{
			Application.Quit();
		}
		
		GUILayout.FlexibleSpace();
				
		// Login is enabled only when both fields are filled and no request is in flight, the same
		// test the Enter-key check uses.
		GUI.enabled = !LoginManager.LoggingIn && username != string.Empty && password != string.Empty;
		
		if (GUILayout.Button(MuseText.Login, "LoginButton"))
		{
			LoginManager.Login(username, password);
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		if(standaloneDemoEnabled)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUI.enabled = !LoginManager.LoggingIn;
			if (GUILayout.Button("Play Demo", "QuitButton"))
			{
				LoginManager.LoginAsGuest();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUI.enabled = true;
	}
	
	private void ForgotSerialCodeBlock ()
	{
		GUILayout.Label("Forgot your Serial Code?", "LoginHeaders");
		
		GUILayout.Space(20f);
		
		// Reads SolraLio.Game.Title without the null check LoginBlock uses.
		GUILayout.Label("Enter the e-mail address you used to purchase "+SolraLio.Game.Title+".  Your serial code will be re-sent to that address.", "WelcomeText");
			
		GUILayout.Space(20f);
		
		GUILayout.Label("E-Mail", "LoginHeaders");
		reminderAddress = GUILayout.TextField(reminderAddress, 200, "LoginTextBox", GUILayout.Width(320f), GUILayout.MinHeight(40f));
		
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal();
		
		GUI.enabled = !LoginManager.LoggingIn;
		
		if (GUILayout.Button("Back", "GrayButton"))
		{
			LoginManager.ClearStatus();
			regStage = RegistrationStage.Serial;
			reminderAddress = string.Empty;
		}
		
		GUILayout.FlexibleSpace();
		
		// Send Reminder needs a non-empty address and no request in flight; the address is passed
		// on exactly as typed.
		GUI.enabled = !LoginManager.LoggingIn && reminderAddress.Length > 0;
		
		if (GUILayout.Button("Send Reminder", "GreenButton", GUILayout.ExpandWidth(false)))
		{
			LoginManager.SendReminderEmail(reminderAddress);
		}
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// Window callback assigned in Awake. It lays a full-screen area over the window and centers a
	/// 320-pixel column with flexible space on both sides. The column holds the form for the
	/// current mode, followed by LoginManager's status text.
	/// </summary>
	void LoginPopup (int id)
	{
		GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, "LoginWindow");
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.Label(string.Empty, "MuseWidget");
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(GUILayout.Width(320f));
		GUILayout.BeginVertical(GUILayout.Width(320f));
		GUILayout.FlexibleSpace();
		
		// Serial registration replaces the plain login form entirely; regStage is used only when
		// it is enabled.
		if(serialRegistrationEnabled)
		{
			switch (regStage)
			{
				case RegistrationStage.Serial:
					SerialCodeBlock();
					break;
				case RegistrationStage.Account:
					UnlockAccountBlock();
					break;
				case RegistrationStage.Reminder:
					ForgotSerialCodeBlock();
					break;
			}
		}
		else
		{
			LoginBlock();
		}
		
		GUILayout.Space(20f);
		GUILayout.Label(LoginManager.StatusMessage, "StatusText", GUILayout.Width(320f));
		GUILayout.FlexibleSpace();
		GUILayout.Space(20f);
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(string.Empty, "PoweredByMuse");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}
	
	void OnLoginFailure ()
	{
		Debug.Log("Login to muse has failed");
	}
	
	void OnLoginSuccess ()
	{
		// Populated before reading SolraLio.User so the stored username reflects the signed-in
		// account.
		MuseUserData.PopulateLocalUser();
		
		// Copies the account name into the username field, so the login form shows it filled in
		// when the window reopens after a logout.
		if (SolraLio.User != null)
			username = SolraLio.User.Name;
		
		if (loginWindow.IsOpen)
		{
			loginWindow.Close();
		}
	}

	/// <summary>
	/// Reopening the window on logout is what brings the login form back, since OnGUI otherwise
	/// draws only the corner widget.
	/// </summary>
	void OnLogout ()
	{
		loginWindow.Open();
	}
}
