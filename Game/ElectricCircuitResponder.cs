/*
 * Drives a lightning effect across a switch group. Activation enables a LightningBurst with one
 * arc for each other switch. Every frame, each arc is drawn wide or thin depending on whether its
 * paired switch is activated. Completion plays a series of white screen flashes of random strength
 * and then turns the lightning off. Reset turns it off at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ElectricCircuitResponder : SwitchResponder {

    public LightningBurst lightning;

    public float flashTime;

    public float activeWidth = 0.25f;

    public float inactiveWidth = 0.1f;

    private List<Switch> switches = new List<Switch>();
    
    protected override void DoActivationResponse(Switch s) {
        lightning.arcs = s.Master.Switches.Length - 1;
        lightning.enabled = true;
        foreach (Switch sw in s.Master.Switches) {
            // The switch on this object is skipped, which matches the arc count set above.
            if (sw.gameObject != gameObject) {
                switches.Add(sw);
                lightning.AddTarget(sw);
            }
        }
    }

    protected override void DoCompletionResponse(SwitchMaster master) {
        StartCoroutine(Flash());
    }

    private System.Collections.IEnumerator Flash() {
        // Random.Range with int bounds excludes the upper bound, so this gives 2 or 3 flashes.
        // Each flash takes 2 × flashTime / flashes, so the small flashes together take 2 ×
        // flashTime. The lightning goes off flashTime after that; with a flashTime of 0.5, that is
        // 1.5 s after completion.
        int flashes = UnityEngine.Random.Range(2, 4);
        float miniFlashTime = flashTime/flashes;
        for (int i = 0; i < flashes; i++) {
            Color flashColor = Color.white;
            flashColor.a = UnityEngine.Random.value;
            FullscreenFade.Instance.FadeTo(flashColor, miniFlashTime);
            yield return new WaitForSeconds(miniFlashTime);
            FullscreenFade.Instance.FadeFrom(flashColor, miniFlashTime);
            yield return new WaitForSeconds(miniFlashTime);
        }
        Color finalFlash = Color.white;
        finalFlash.a = 0.9f;
        FullscreenFade.Instance.FadeTo(finalFlash, flashTime);
        FullscreenFade.Instance.FadeFrom(finalFlash, flashTime);

        yield return new WaitForSeconds(flashTime);
        lightning.enabled = false;
    }

    protected override void DoResetResponse(SwitchMaster master) {
        lightning.enabled = false;
    }

    protected override void Update() {
        base.Update();
        if (lightning.enabled) {
            for (int i = 0; i < lightning.Arcs.Count; i++) {
                TrailBuilder arc = lightning.Arcs[i];
                // Arcs and switches are paired by index, in the order their targets were added.
                Switch sw = switches[i];
                if (sw.Activated) {
                    arc.minWidth = activeWidth;
                    arc.maxWidth = activeWidth;
                } else {
                    arc.minWidth = inactiveWidth;
                    arc.maxWidth = inactiveWidth;
                }
            }
        }
    }
}
