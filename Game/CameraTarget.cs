using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the camera follows: this object's position, and the framing of the last camera zone it
/// entered (the default framing outside any zone).
/// </summary>
public class CameraTarget : MuseBehaviour
{
	public CameraOffset defaultOffset = new CameraOffset { distance = CameraControl.defaultGlobalCameraZoom };

	private readonly List<CameraOffset> offsets = new List<CameraOffset>();
	private bool centerView;

	public float x { get { return cachedTransform.position.x; } }
	public float y { get { return cachedTransform.position.y; } }
	public float z { get { return cachedTransform.position.z; } }

	public CameraOffset CurrentOffset
	{
		get { return offsets.Count > 0 ? offsets[offsets.Count - 1] : defaultOffset; }
	}

	/// <summary>
	/// Centred framing, without the lead in the direction of motion: set by the caller, or asked by
	/// the current zone.
	/// </summary>
	public bool CenterView
	{
		get { return centerView || CurrentOffset.centerTarget; }
		set { centerView = value; }
	}

	public void PushOffset(CameraOffset offset)
	{
		offsets.Add(offset);
	}

	public void RemoveOffset(CameraOffset offset)
	{
		offsets.Remove(offset);
	}
}
