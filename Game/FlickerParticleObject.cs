/*
 * Makes the flicker hooks switch emission on the Flickering object's particle emitter on and off.
 */
using UnityEngine;

public class FlickerParticleObject : FlickerObject
{

  [SerializeField]
  private int emitAmount = 10;

  // Use this for initialization
  public override void Start()
  {
    base.Start();
  }

  public override void StartFlicker()
  {
    this.Flickering.particleEmitter.emit = true;
  }

  public override void StopFlicker()
  {
    this.Flickering.particleEmitter.emit = false;
  }
}
