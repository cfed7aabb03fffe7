/*
 * Keeps a global sound switch: each level load mutes or fully raises the object named BGM, and
 * PlaySound starts a clip only while sound is on.
 */
using UnityEngine;

[System.Serializable]
public class SoundManager : MonoBehaviour
{
	[System.NonSerialized]
	public static bool soundOn = true;

	public SoundManager ()
	{
	}

	public virtual void OnLevelWasLoaded ()
	{
		SetSound ();
	}

	public static void SetSound ()
	{
		AudioSource bgm = GameObject.Find ("BGM").audio;
		if (soundOn) {
			bgm.volume = 1f;
		} else {
			bgm.volume = 0f;
		}
	}

	public static void PlaySound (AudioSource source, AudioClip clip, bool loop)
	{
		if (soundOn) {
			source.loop = loop;
			source.clip = clip;
			source.Play ();
		}
	}

	public static void StopSound (AudioSource source)
	{
		// Stops regardless of soundOn, so a clip started earlier can still be silenced.
		source.Stop ();
	}
}
