/*
 * Plays FMV sound cues on whichever of four audio sources is idle, with per-cue volume.
 */
using UnityEngine;

[System.Serializable]
public class AudioThing{
	public AudioClip clip;
	public float volume = 0.7f;
}

public class FMVAudioResponder : MonoBehaviour {
	
	
	[SerializeField]
	private AudioThing[] audioCues;
	[SerializeField]
	private AudioSource src1;
	[SerializeField]
	private AudioSource src2;
	[SerializeField]
	private AudioSource src3;
	[SerializeField]
	private AudioSource src4;
	
	/// <summary>
	/// Sources are tried in order 1 to 4: with src1 busy, cue 2 goes to src2. An index past the end
	/// of audioCues, or all four sources busy, plays nothing.
	/// </summary>
	public void PlayAudioCue(int x)
	{
		if(x < audioCues.Length)
		{
			if (!src1.isPlaying)
			{
				src1.clip = audioCues[x].clip;
				src1.volume = audioCues[x].volume;
				src1.Play();
				return;
			}
			else if(!src2.isPlaying)
			{
				src2.clip = audioCues[x].clip;
				src2.volume = audioCues[x].volume;
				src2.Play();
				return;
			}
			else if(!src3.isPlaying)
			{
				src3.clip = audioCues[x].clip;
				src3.volume = audioCues[x].volume;
				src3.Play();
				return;
			}
			else if(!src4.isPlaying)
			{
				src4.clip = audioCues[x].clip;
				src4.volume = audioCues[x].volume;
				src4.Play();
				return;
			}
		}
	}
}
