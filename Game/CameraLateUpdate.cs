/// <summary>
/// Called after the camera has moved for the frame.
/// </summary>
public delegate void CameraLateUpdate();
