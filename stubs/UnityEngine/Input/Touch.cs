// Stand-in for the game engine's Touch, TouchPhase and DeviceOrientation (UnityEngine): a finger on the screen, as set through Input.SetTouches; its fields are settable, as the game's mouse-to-touch emulator writes them.
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public struct Touch
	{
		public Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.position = position;
			this.deltaPosition = deltaPosition;
			this.phase = phase;
			fingerId = 0;
			deltaTime = 0f;
		}

		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}
}
