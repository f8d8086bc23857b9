using UnityEngine;
using System.Reflection;

/// <summary>
/// Debug view: lists the managed creature's combined state, field by field, in a box on screen.
/// </summary>
public class CreavureStateDisplay : MonoBehaviour {
	protected CreavureStateManager _manager;
	
	protected virtual void Awake() {
	}
	
	protected void OnGUI() {
		if (_manager == null) {
			return;
		}
		CreavureData data = _manager.currentState;
		string text = _manager.name;
		foreach (FieldInfo field in typeof(CreavureData).GetFields()) {
			text += "\n" + field.Name + ": " + field.GetValue(data);
		}
		GUI.Box(new Rect(10, 10, 200, 20 + 16 * typeof(CreavureData).GetFields().Length), text);
	}
}
