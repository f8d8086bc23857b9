/*
 * Lightning attack effect. Starting turns on its emitters and lightning burst and points the
 * object's up axis along world right; stopping turns them off. Only switches, hit boxes and boom
 * shrooms are passed to the lightning as targets, and while running the material flickers.
 */
using UnityEngine;

public class ZappyAttackEffect : AttackEffect
{
	[SerializeField] protected ParticleEmitter[] emitters;
	[SerializeField] protected float flickerSpeed = 8;
	[SerializeField] protected float flickerSpeed2 = 15;
	[SerializeField] protected LightningBurst lightning;

	private Material material;
	private Color baseColor;
	private bool running;

    public override void StartEffects() {	
		for (int i = 0; i < emitters.Length; i++) {
			emitters[i].emit = true;
        }
		
		// The material and its color are captured on the first start only, so the flicker always
		// scales the original color.
		if (!material && renderer != null) {
			material = renderer.material;
			baseColor = material.color;
		}
		
		transform.up = Vector3.right;
		
		running = true;
		lightning.enabled = true;
	}

    public override void StopEffects() {		
		for (int i = 0; i < emitters.Length; i++) {
			emitters[i].emit = false;
        }

		lightning.enabled = false;
		running = false;
	}
	
    public override void AddTarget(InterObject target)
    {
		InterObject obj = target;
		if ((obj != null && obj is InterSwitch) ||
			obj is InterHitBox ||
			obj is InterBoomShroom)
            lightning.AddTarget(obj);
    }

	public override void RemoveTarget(InterObject target) { }

	protected void Update() {
 		if (running && material) {
			// Two ping-pong waves at different speeds are multiplied, so brightness varies between
			// 0 and 1 times the base; the texture offset swings between -0.5 and 0.
			material.color = baseColor * Mathf.PingPong(Time.time * flickerSpeed, 1) * Mathf.PingPong(Time.time * flickerSpeed2, 1);
			material.SetTextureOffset("_MainTex", new Vector2(0, Mathf.PingPong(Time.time * flickerSpeed, 0.5f) - 0.5f));
		}
	}
}
