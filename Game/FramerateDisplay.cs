/*
 * Counts rendered frames against real time unaffected by time scale, and writes the count to the
 * attached GUIText once more than one second has accumulated, then resets both tallies.
 */
using UnityEngine;

public class FramerateDisplay : MonoBehaviour
{
  private int count;
  private float totalTime;
  private float lastSample;

  void Awake()
  {
    MuseLog.Log("Target Frame Rate: " + Application.targetFrameRate);
    lastSample = Time.realtimeSinceStartup;
  }

  public void Update()
  {
    totalTime += Time.realtimeSinceStartup - lastSample;
    lastSample = Time.realtimeSinceStartup;
    count++;

    if (totalTime > 1)
    {
      UpdateTxt();
    }
  }


  private void UpdateTxt()
  {
    guiText.text = count.ToString();
    count = 0;
    totalTime = 0;
  }
}
