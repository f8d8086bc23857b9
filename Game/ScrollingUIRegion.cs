/*
 * Scrolls the object upward from its start height toward endPoint, faster while input slot 1 holds
 * Jump. Once it gets there, it waits four seconds and loads the start menu.
 */
using UnityEngine;
using System.Collections;

public class ScrollingUIRegion : MonoBehaviour {

  [SerializeField]
  private float endPoint;
  [SerializeField]
  private float speed = 1.0f;
  [SerializeField]
  private float speedMultiplier = 2.0f;
  private Transform t;
  private Vector3 initialPosition;

  private float scrollVal;



  // Use this for initialization
  void Start () {
    t = transform;
    initialPosition = t.position;
    scrollVal = initialPosition.y;
  }

  // Update is called once per frame
  void Update () {
    if (scrollVal < endPoint)
    {
      float s = speed;
      if (MuseInput.Instance[1].GetButton(GameInput.Action.Jump)) s *= speedMultiplier;
      // For example, speed 1 and multiplier 2 with Jump held over a 0.02-second frame add 0.04.
      // The check comes before the step, so the last move may pass endPoint.
      scrollVal += s * Time.deltaTime;
      t.position = new Vector3(initialPosition.x, scrollVal, initialPosition.z);
    }
    else
    {
      this.StartCoroutine(this.HoldAndJumpToStartScreen());
    }
  }

  IEnumerator HoldAndJumpToStartScreen()
  {
    yield return new WaitForSeconds(4f);
    LoadingMenu.TransitionToLoadMenu("StartMenu");
  }
}
