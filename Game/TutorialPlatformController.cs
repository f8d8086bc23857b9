/*
 * On Start, deactivates the optional iOS object tree and leaves the keyboard tree as it is.
 */
using UnityEngine;

public class TutorialPlatformController : MonoBehaviour {

	public GameObject iOSDeviceStuff, KeyboardDeviceStuff;
	
	// Use this for initialization
	void Start () {
		if(iOSDeviceStuff) {
			iOSDeviceStuff.SetActiveRecursively(false);
		}
	}
}
