/*
 * Declares small enums, a message struct, and a user-data interface with its handler delegates,
 * shared as common types across the game.
 */
using UnityEngine;

public enum Axis
{
	/// <summary>
	/// Values 0 to 3 follow the x, y, z, w component order.
	/// </summary>
	X = 0, 
	Y = 1, 
	Z = 2, 
	W = 3
}
public enum CurveName
{
	/// <summary>
	/// Explicit values 0 to 22 let an int be cast straight to a curve, and Step is the default.
	/// </summary>
	Step = 0, 
	Linear = 1, 
	SineEaseIn = 2, 
	SineEaseOut = 3, 
	SineEaseInOut = 4, 
	QuadraticEaseIn = 5, 
	QuadraticEaseOut = 6, 
	QuadraticEaseInOut = 7, 
	CubicEaseIn = 8, 
	CubicEaseOut = 9, 
	CubicEaseInOut = 10, 
	QuatricEaseIn = 11, 
	QuatricEaseOut = 12, 
	QuatricEaseInOut = 13, 
	QuinticEaseIn = 14, 
	QuinticEaseOut = 15, 
	QuinticEaseInOut = 16, 
	BounceEaseIn = 17, 
	BounceEaseOut = 18, 
	BounceEaseInOut = 19, 
	ElasticEaseIn = 20, 
	ElasticEaseOut = 21, 
	ElasticEaseInOut = 22
}


public struct BuildingMessage
{
	public string iconName;
	public string itemName;
	/// <summary>
	/// Both counts are zero by default, as with any struct field.
	/// </summary>
	public int numOfPossess;
	public int numOfRequire;
}
public enum MuseControlQuality
{
	Lowest = 0,
	Low = 1,
	Medium = 2,
	High = 3,
	Highest = 4
}

public enum BuildType
{
   WebPlayer = 0,
   Standalone = 1
}
public enum ButtonState
{
	Normal,
	Rollover,
	Press,
	Disable
}
public enum BasicAttr
{
	/// <summary>
	/// Numbering starts at 1, so the default value 0 matches no member.
	/// </summary>
	GameCurrency = 1,
	RealCurrency = 2,
	Experience = 3,
	Level = 4,
	FriendsCount = 5,
	MaxEnergy = 6,
	Energy = 7,
	Fibre = 8,
	Sap = 9
}

public interface IUserData
{
	event PersonaLoadedHandler PersonaLoaded;
	event AvatarUrlLoadedHandler AvatarUrlLoaded;
	event UserLoadFailedHandler LoadFailed;
  UserKey RawUser { get; }
	string PersonaName { get; }
	string AvatarUrl { get; }
	bool IsLocalUser { get; }
}



/// <summary>
/// PersonaLoaded and AvatarUrlLoaded share the UserDataEvent argument type, while LoadFailed gets a
/// UserDataErrorEvent instead.
/// </summary>
public delegate void PersonaLoadedHandler(UserDataEvent ev);
public delegate void AvatarUrlLoadedHandler(UserDataEvent ev);
public delegate void UserLoadFailedHandler(UserDataErrorEvent ev);

public enum Handedness
{
	Left	= 0,
	Right	= 1
}
