/*
 * Plays its clip once at volume 0.7 and destroys itself 0.5 s later.
 */
using UnityEngine;

public class BurstDestroySelf : MonoBehaviour {
	public AudioClip beatsAudioClip;

	void Start () {
		GetComponent<AudioSource>().PlayOneShot(this.beatsAudioClip, 0.7F);
		Destroy (this.gameObject, 0.5F);
	}
	
	
}
