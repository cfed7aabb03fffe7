/*
 * Clears the saved Special and Page keys, fits the camera's orthographic size to the aspect ratio,
 * and loads the title scene on request.
 */
using System;
using UnityEngine;

[Serializable]
public class FirstScene : MonoBehaviour
{
	public virtual void Start()
	{
		if (PlayerPrefs.HasKey("Special"))
		{
			PlayerPrefs.DeleteKey("Special");
		}
		PlayerPrefs.DeleteKey("Page");
		// At a 16:9 aspect this gives a size of 1, and at 4:3 it gives about 1.33.
		this.cam.orthographicSize = 1.7777778f / this.cam.aspect;
	}

	public virtual void GoToMenu()
	{
		Application.LoadLevel("1_Title");
	}

	public Camera cam;
}
