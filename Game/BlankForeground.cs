/*
 * Fades one UIWidget's material alpha through static methods, so any code can trigger a fade.
 * Awake stores the widget in a static field. StartFadeIn and StartFadeOut set the target alpha and
 * a countdown, and Update moves the alpha each frame until the countdown reaches zero.
 */
using UnityEngine;

public class BlankForeground : MonoBehaviour {

	private static UIWidget s_myWidget;
	private static float s_fFadeTimer = 0.0f;
	private static float s_fFadeTime = 0.0f;
	private static bool s_bFadeOut = true;
	private static float s_fToAlpha;
	
	// Use this for initialization
	void Awake () {
		s_myWidget = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () {
		// A timer of exactly zero means no fade is running. The frame that clamps it to zero also
		// applies the final alpha.
		if ( s_fFadeTimer != 0.0f )
		{
			s_fFadeTimer -= Time.deltaTime;
			if ( s_fFadeTimer < 0.0f )
			{
				s_fFadeTimer = 0.0f;
			}
			
			if ( s_bFadeOut )
			{
				// Fade out runs from 1 down to s_fToAlpha. A timer fraction of 1 gives 1, and 0
				// gives s_fToAlpha.
				SetAlpha(s_fFadeTimer / s_fFadeTime * (1.0f - s_fToAlpha ) + s_fToAlpha);	
			}
			else
			{
				// Fade in runs from 0 up to s_fToAlpha as the timer fraction falls from 1 to 0.
				SetAlpha((1.0f - s_fFadeTimer / s_fFadeTime) * (s_fToAlpha));	
			}
		}
	}
	
	public static void SetColor(Color clr)
	{
		s_myWidget.ActiveMaterial.color = clr;
		SetActive(true);
	}
	
	public static void SetAlpha( float fAlpha )
	{
		Color clr = s_myWidget.ActiveMaterial.color;
		clr.a = fAlpha;
		s_myWidget.ActiveMaterial.color = clr;
		SetActive(true);
	}
	
	public static void StartFadeIn( float fTime = 1.0f, float fToAlpha = 1.0f) 
	{
		s_bFadeOut = false;
		s_fFadeTime = fTime;
		s_fFadeTimer = fTime;
		SetAlpha(0.0f);
		s_fToAlpha = fToAlpha;
		SetActive(true);
	}
	
	public static void StartFadeOut( float fTime = 1.0f, float fToAlpha = 0.0f ) 
	{
		s_bFadeOut = true;
		s_fFadeTime = fTime;
		s_fFadeTimer = fTime;
		SetAlpha(1.0f);
		s_fToAlpha = fToAlpha;
		SetActive(true);
	}
	
	public static void SetActive( bool bActive )
	{
		if ( s_myWidget )
		{
			s_myWidget.gameObject.active = bActive;
		}
	}
}
