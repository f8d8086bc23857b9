/*
 * Fades a background in and stretches a bar to show how much of the next level has streamed.
 */
using UnityEngine;

public class MuseLoadingScreen : MonoBehaviour
{
	public GUITexture bar;
	public GUITexture background;

	void Awake ()
	{
		if (!bar)
			bar = guiTexture;
	}

	void Update () 
	{
		if (background)
		{
			// Alpha rises by 0.5 per second, so a background that starts fully transparent is
			// opaque after two seconds.
			background.color = new Color(background.color.r, background.color.g, background.color.b, background.color.a + Time.deltaTime * 0.5f);
		}

		// Width is stream progress (0 to 1) times 258 pixels; half-streamed gives a 129-pixel bar.
		bar.pixelInset = new Rect(bar.pixelInset.x, bar.pixelInset.y, Application.GetStreamProgressForLevel(MuseConfig.Instance.nextLevelName) * 258, bar.pixelInset.height);
	}
}
