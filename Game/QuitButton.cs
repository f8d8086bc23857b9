/// <summary>
/// Releasing mouse button 0 unpauses the game and loads startMenuLevel's scene directly, but only
/// if a level is assigned.
/// </summary>
public class QuitButton : UnityEngine.MonoBehaviour
{
	public CreavuresLevel	startMenuLevel;
	
	public void OnMouseButtonUp(int iButton)
	{
		if (iButton == 0 && startMenuLevel != null)
		{
            PauseMenu.Instance.Resume();			
            UnityEngine.Application.LoadLevel(startMenuLevel.sceneName);
		}
	}
}
