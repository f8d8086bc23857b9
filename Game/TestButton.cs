using UnityEngine;

public class TestButton : MonoBehaviour {

	public GUIControl control;

	// Update is called once per frame
	void Update () {
	
	}

	public void OnMouseButtonDown(int iButton) {
		MuseLog.Log("Button Down : " + iButton);
		// Any mouse button press disables the linked UI.
		control.EnableUI(false);
	}
}
