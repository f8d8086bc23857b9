/*
 * Records the GUITexture's starting pixel height and aspect on Start, then each frame rescales the
 * object to follow the screen height. Recalculate reruns both steps.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class GhettoUIBehaviour : MuseBehaviour
{
  public int index;

  private float originalAspect;
  private float originalHeight;

  protected void Start()
  {
    var rect = guiTexture.pixelInset;
    if (rect.height != 0)
    {
      originalHeight = rect.height;
      originalAspect = rect.width / rect.height;
    }
  }

  protected void Update()
  {
    var screenHeight = (float)Screen.height;
    var newWidth = originalAspect * screenHeight;

    // For example, an inset height of 100 on an 800-pixel screen gives a scale of 8.
    var scaleAmount = screenHeight / originalHeight;

    position = new Vector3(.5f, 0f, 0f);
    localScale = new Vector3(scaleAmount, scaleAmount, 1f);
  }

  public void Recalculate()
  {
    Start();
    Update();
  }
}
