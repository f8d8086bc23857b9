/// <summary>
/// Idle: the camera eases out; Active: it follows its target; Override: something else (a cutscene) places it.
/// </summary>
public enum CameraMode
{
	Idle,
	Active,
	Override
}
