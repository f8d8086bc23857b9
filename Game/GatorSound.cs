/*
 * Exposes one call that plays the assigned snap AudioSource.
 */
using UnityEngine;

public class GatorSound : MonoBehaviour {
	[SerializeField] private AudioSource snapSource;
	
	public void PlaySnapSound(){
		snapSource.Play();
	}
}
