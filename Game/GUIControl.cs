/*
 * Holding M reactivates the whole UI root hierarchy, and EnableUI lets other code switch it on or
 * off.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour
{
    [SerializeField]
    private UIRoot uiRoot;

    void Update()
    {
        if (Input.GetKey(KeyCode.M))
        {
            EnableUI(true);
        }
    }

    public void EnableUI(bool enable)
    {
        uiRoot.gameObject.SetActiveRecursively(enable);
    }
}
