/*
 * Pins a UI widget to a world point by projecting the inherited position through the main camera
 * into screen pixels, then laying the widget out again. EditorLateUpdate repeats this step when
 * both references exist, and gizmos mark the point with a sphere.
 */
using UnityEngine;

public class WorldToScreenTranslator : MuseEditorBehaviour {

    public static Camera SceneCamera = null;
	public GameObject TranslateObject;
	public Camera MainCamera;
	public UIWidget subjectWidget;
	
	protected override void CollectDependencies()
	{
		base.CollectDependencies();
		// Falls back to Camera.main, and to a UIWidget on TranslateObject, when these are not set.
		if( MainCamera == null )
		{
			MainCamera = Camera.main;
		}
		if( TranslateObject && !subjectWidget )
		{
			subjectWidget = TranslateObject.GetComponent<UIWidget>();
		}
	}
	
	protected void Start()
	{
		// Without a camera or a widget, the component disables itself.
		if (!MainCamera || !subjectWidget)
        {
			enabled = false;
        }
	}
	
	protected override void EditorLateUpdate()
	{
		if( MainCamera && subjectWidget )
		{
			PlayerLateUpdate();
		}
	}
	
	protected override void PlayerLateUpdate()
	{
		subjectWidget.Position = MainCamera.WorldToScreenPoint(position);
		subjectWidget.OnLayoutChanged(subjectWidget.Root);
	}
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Color gizmosColor = MuseColor.white;
		// The unselected gizmo is drawn at 30% opacity; the selected one is opaque.
		gizmosColor.a = 0.3f;
		Gizmos.color = gizmosColor;
        Gizmos.DrawSphere(position, 0.4f);
	}
	
	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		Gizmos.color = MuseColor.white;
        Gizmos.DrawSphere(position, 0.4f);
	}
}
