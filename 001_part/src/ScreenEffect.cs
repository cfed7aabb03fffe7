/*
 * Plays a one-second burst: the attached GUI texture grows and fades while a separate white
 * overlay fades faster. The object is destroyed one second after Awake. Each frame the texture is
 * hidden while the GuiGameControl on UI_Game_Root reports doorClosing or time is paused.
 */
using UnityEngine;

[System.Serializable]
public class ScreenEffect : MonoBehaviour
{
	public GUITexture whiteScreen;
	private GUITexture gui;
	private GuiGameControl guiGameControl;
	private Vector2 originSize;
	private float startTime;

	public ScreenEffect ()
	{
	}

	public virtual void Awake ()
	{
		Destroy (this.gameObject, 1f);
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		guiGameControl = (GuiGameControl)(GameObject.Find ("UI_Game_Root").GetComponent (typeof(GuiGameControl)));
		gui = this.guiTexture;
		startTime = Time.time;
		originSize.x = gui.pixelInset.width;
		originSize.y = gui.pixelInset.height;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (guiGameControl.doorClosing || Time.timeScale == 0) {
			gui.enabled = false;
		} else if (!(gui.enabled)) {
			gui.enabled = true;
		}
		Color whiteColor = whiteScreen.color;
		// Alpha drops by 3 per second, so a fully opaque overlay reaches zero after about a third
		// of a second.
		whiteColor.a = whiteColor.a - Time.deltaTime * 3;
		whiteScreen.color = whiteColor;
		Rect inset = gui.pixelInset;
		inset.width = inset.width + Time.deltaTime * 240;
		inset.height = inset.height + Time.deltaTime * 240;
		// Centering the inset on its anchor keeps the growth symmetric; a 100 by 100 inset gets x
		// = y = -50.
		inset.x = -(inset.width / 2);
		inset.y = -(inset.height / 2);
		gui.pixelInset = inset;
		Color guiColor = gui.color;
		// Lerp clamps t to 0..1, so alpha falls linearly from 1 to 0 over the first second.
		guiColor.a = Mathf.Lerp (1, 0, Time.time - startTime);
		gui.color = guiColor;
	}
}
