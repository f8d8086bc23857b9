// Stand-in for the game engine's Light and Projector (UnityEngine): settings only, nothing is lit or projected.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float range = 10f;
	}

	public class Projector : Behaviour
	{
	}
}
