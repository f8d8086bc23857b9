/*
 * Exposes the signed-in SolraLio account to the game through a static instance, with guest
 * fallbacks when there is no user or game record. A login success clears the cached photo and
 * starts a download of the account icon, and a logout clears it again. Photo therefore shows
 * guestImage until a download completes.
 */
using System.Collections;
using UnityEngine;
using MelbeTix;

// This object contains the info for whoever is logged into SolraLio.

public class LocalMuseUser : MonoBehaviour
{

	private static LocalMuseUser localUser;
	
	private Texture2D _photo;
	
	// If no user is logged in
	public Texture2D guestImage;

	/// <summary>
	/// Set in Awake, so it is null until this component has awoken; the most recently awoken
	/// instance replaces any earlier one.
	/// </summary>
	public static LocalMuseUser Data
	{
		get { return localUser; }
	}

	public long Id
	{
		get
		{
			if (SolraLio.User != null)
				return SolraLio.User.Id;

			return -1L;
		}
	}

	public string Name
	{
		get 
		{ 
			return SolraLio.User != null ? SolraLio.User.Name : "Guest";
		}
	}

	public bool HasFullVersion
	{
		get
		{
			return SolraLio.Game != null && SolraLio.Game.FullVersionPurchased;
		}
	}
	
	public string PhotoUrl
	{
		get
		{
			return SolraLio.User != null ? SolraLio.User.IconUrl : MelbeTix.SolraLio.BasePath + "images/common/defaultProfile.png";
		}
	}
	
	public Texture2D Photo
	{
		get { return _photo == null ? guestImage : _photo; }
	}

	void Awake ()
	{
		localUser = this;
	}

	public void OnLoginSuccess ()
	{
		Debug.Log("LocalMuseUser.OnLoginSuccess");
		
		SetPhoto(null);
		
		if (SolraLio.User != null)
		{
			StartCoroutine(LoadPhoto());
		}
		else
		{
			SetPhoto(null);
		}
	}

	public void OnLogout ()
	{
		SetPhoto(null);
	}
	
	/// <summary>
	/// Destroys the texture being replaced so the old image's memory is released; passing null just
	/// clears it.
	/// </summary>
	private void SetPhoto (Texture2D photo)
	{
		if (_photo != null)
		{
			DestroyImmediate(_photo);
		}
		
		_photo = photo;
	}

	private IEnumerator LoadPhoto ()
	{
		WWW loader = new WWW(SolraLio.User.IconUrl);
		Debug.Log(loader.url);
		
		yield return loader;
		
		if (loader.error == null && loader.data != null)
		{
			SetPhoto(loader.texture);
		}
	}
}
