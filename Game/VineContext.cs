/*
 * Holds per-hand state for one character on a vine; the constructor sets only the locator, leaving
 * other fields at their defaults.
 */
using UnityEngine;

public class VineContext
{

		public Transform locator;
		public bool reserved;
		public int controlPoint;
		public bool movingRight;
		public Vector3 lastPosition;
		public Vector3 velocity;
		public PlayerCharacterControl character;

		public VineContext (Transform locator)
		{
				this.locator = locator;
				
		}

}
