/*
 * Passes the hosting page this GameObject's name on web player builds. SetGameUrl stores a URL
 * that SolraLio.getGameUrl prefers over the game's own.
 */
using UnityEngine;

namespace MelbeTix
{
	public class MuseBehaviour : MonoBehaviour 
	{
		public void InitializePage()
		{
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				Application.ExternalEval("initializeGame(\"" + this.gameObject.name + "\")");
			}
		}

		public void SetGameUrl(string url)
		{
			SolraLio.SpecifiedWebUrl = url;
		}



	}


}
