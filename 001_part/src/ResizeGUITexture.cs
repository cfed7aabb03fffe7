/*
 * Scales the GUI texture's inset once, in Awake, by screen height over 640.
 */
using UnityEngine;

[System.Serializable]
public class ResizeGUITexture : MonoBehaviour
{
	
	public ResizeGUITexture ()
	{
	}

	public virtual void Awake ()
	{
		// Both axes use the height ratio, which keeps the aspect; a 1280-pixel-high screen doubles
		// position and size.
		float ratioX = Screen.height * 1.0f / 640.0f;
		Rect inset = guiTexture.pixelInset;
		inset.x = inset.x * ratioX;
		inset.y = inset.y * ratioX;
		inset.width = inset.width * ratioX;
		inset.height = inset.height * ratioX;
		guiTexture.pixelInset = inset;
	}
}
