/*
 * Plays the assigned click clip through the AudioSource each time the Button on the same object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour
{

	public AudioSource AudioSource;
	public AudioClip ClickSound;


	public void Awake()
	{
		GetComponent<Button>().onClick.AddListener(PlayClickSound);
	}



	void PlayClickSound()
	{
		AudioSource.PlayOneShot(ClickSound);
	}
}
