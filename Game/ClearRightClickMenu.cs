/// <summary>
/// Each frame, checks for a left-button release while NestMenu's hovered object shares this name; a
/// match does nothing.
/// </summary>
public class ClearRightClickMenu : UnityEngine.MonoBehaviour {
    public ClearRightClickMenu() {
    }
    private void Start() {
    }
    private void Update() {
        if (NestMenu.curMouseOverGameObj.name == base.gameObject.name && UnityEngine.Input.GetMouseButtonUp(0)) {
        }
    }
}
