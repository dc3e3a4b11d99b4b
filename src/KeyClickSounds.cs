/*
 * Plays the nitro clip when q is first held and again when m is first held; each private counter
 * is only incremented, so each key sounds once.
 */
using UnityEngine;

public class KeyClickSounds : MonoBehaviour
{
	public AudioSource AudioSource;
	public AudioClip nitroSound;


	private int i;


	private int j;


	void Update()
	{
		if (Input.GetKey("q") && i == 0)
		{
			i++;
			// play sound
			AudioSource.PlayOneShot(nitroSound);
		}
		if (Input.GetKey("m") && j == 0)
		{
			j++;
			// play sound
			AudioSource.PlayOneShot(nitroSound);
		}
	}
}
