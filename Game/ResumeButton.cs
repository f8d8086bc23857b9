/*
 * Releasing mouse button 0 unpauses the game through PauseMenu.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour
{
	public void OnMouseButtonUp( int iButton )
	{
		if ( iButton == 0 ) // main button
		{
			PauseMenu.Instance.Resume();	
		}
	}
}
