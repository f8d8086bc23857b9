/// <summary>
/// The texts of the login window.
/// </summary>
public class MuseText
{
	public const string Welcome = "Welcome, ";
	public const string Username = "Username";
	public const string Password = "Password";
	public const string ForgotYourPassword = "Forgot your password?";
	public const string Quit = "Quit";
	public const string Login = "Login";
}
