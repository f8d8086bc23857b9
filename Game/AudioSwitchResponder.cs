/*
 * Plays one clip on the required AudioSource for each switch event this responder handles:
 * activation, completion, reset and failure.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSwitchResponder : SwitchResponder {
    [SerializeField]
    protected AudioClip audioClip;

    protected override void DoActivationResponse(Switch s) {
        DoResponse();
    }

    protected override void DoCompletionResponse(SwitchMaster master) {
        DoResponse();
    }

    protected override void DoResetResponse(SwitchMaster master) {
        DoResponse();
    }

    protected override void DoSwitchFailedResponse(Switch s) {
        DoResponse();
    }

    #region PRIVATE METHODS

    /// <summary>
    /// With no clip assigned it does nothing. Otherwise it stops any sound already playing, so
    /// every event restarts the clip from the beginning.
    /// </summary>
    private void DoResponse() {
        if (audioClip != null) {
            if (cachedAudio.isPlaying) {
                cachedAudio.Stop();
            }
            cachedAudio.clip = audioClip;
            cachedAudio.Play();
        }
    }

    #endregion
}
