/*
 * Persistent music player that picks a clip by the name of each newly loaded scene: title music
 * for menu scenes, story music for the story scene, and gameplay music for the four levels. Scenes
 * not listed keep whatever is playing.
 */
using System;
using UnityEngine;

[Serializable]
public class BGM : MonoBehaviour
{
	public virtual void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public virtual void OnLevelWasLoaded()
	{
		if (Application.loadedLevelName == "1_Title" || Application.loadedLevelName == "NewMenu" || Application.loadedLevelName == "Shop" || Application.loadedLevelName == "Leaderboard" || Application.loadedLevelName == "InviteFriends" || Application.loadedLevelName == "Inbox")
		{
			this.PlayBGM(this.title);
		}
		if (Application.loadedLevelName == "Story")
		{
			this.PlayBGM(this.story);
		}
		if (Application.loadedLevelName == "Level1" || Application.loadedLevelName == "Level2" || Application.loadedLevelName == "Level3" || Application.loadedLevelName == "Level4")
		{
			this.PlayBGM(this.gameplay);
		}
	}

	public virtual void PlayBGM(AudioClip clip)
	{
		// Restarting only on a clip change lets music continue without a break across scenes that
		// share a clip.
		if (base.audio.clip != clip)
		{
			base.audio.volume = 1f;
			base.audio.clip = clip;
			base.audio.Play();
		}
	}

	public virtual void Main()
	{
	}

	public AudioClip title;

	public AudioClip story;

	public AudioClip gameplay;
}
