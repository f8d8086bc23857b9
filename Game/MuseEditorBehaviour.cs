using UnityEngine;

/// <summary>
/// A MuseBehaviour that also runs in the editor: its late update goes to EditorLateUpdate while
/// editing and to PlayerLateUpdate while the game plays.
/// </summary>
[ExecuteInEditMode]
public class MuseEditorBehaviour : MuseBehaviour
{
	protected void LateUpdate()
	{
		if (Application.isPlaying)
			PlayerLateUpdate();
		else
			EditorLateUpdate();
	}

	protected virtual void EditorLateUpdate()
	{
	}

	protected virtual void PlayerLateUpdate()
	{
	}

	protected virtual void OnDrawGizmosSelected()
	{
	}
}
