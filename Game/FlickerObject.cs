/*
 * Runs a repeating coroutine that calls two overridable hooks in timed bursts. Each burst toggles
 * the effect flickers times with random pauses, then rests for waitTime. The hooks are empty here,
 * and subclasses supply the visible effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickerObject : MonoBehaviour
{

  [SerializeField]
  private float waitTime;
  [SerializeField]
  private float lower;
  [SerializeField]
  private float upper;
  [SerializeField]
  private int flickers;

  [SerializeField]
  private bool toFlicker = true;
  [SerializeField]
  private GameObject flickering;

  public bool ToFlicker
  {
    get
    {
      return this.toFlicker;
    }
    set
    {
      this.toFlicker = value;
    }
  }

  public GameObject Flickering
  {
    get
    {
      return this.flickering;
    }
    set
    {
      this.flickering = value;
    }
  }

  // Use this for initialization
  public virtual void Start()
  {
    MuseLog.Log("STARTING");
    this.StartCoroutine(this.Flicker());
  }

  private IEnumerator Flicker()
  {
    // toFlicker is tested only between bursts, so clearing ToFlicker ends the loop after the
    // current burst and rest.
    while (this.toFlicker)
    {
      for (int i = 0; i < this.flickers; i++)
      {
        this.StartFlicker();
        yield return new WaitForSeconds(Random.Range(lower, upper));
        this.StopFlicker();
        yield return new WaitForSeconds(Random.Range(lower, upper));
        // Each pass ends with StartFlicker and the next pass begins with it, so the effect is left
        // on between bursts. With flickers = 0 the loop goes straight to the rest.
        this.StartFlicker();
      }
      yield return new WaitForSeconds(this.waitTime);
    }

  }

  public virtual void StartFlicker()
  {
  }

  public virtual void StopFlicker()
  {
  }
}
