/*
 * Keeps a heart icon drawn 0.5 units above an NPC, and ChangeHeart picks its texture from tex.
 * WarnHeart starts a pulse that grows the width and height by pAdd. LateUpdate shifts the inset by
 * half of pAdd so the heart grows around its centre. StopWarnHeart restores the size saved in
 * Start, and the heart hides while the door closes, the game is paused or HideHeart was called.
 */
using UnityEngine;

[System.Serializable]
public class NPCHeart : MonoBehaviour 
{
	public	Transform		npc;
	public	Texture[]		tex = new Texture[6];

	private	GUITexture		heart;
	private	Camera			cam;
	private	Transform		heartTrans;
	private	Vector2			originCenter;
	private	Vector2			originSize;
	private	bool			pingpong = false;
	private	float			ratio;
	private	GuiGameControl	guiGameControl;
	private	float			startTime;
	private	bool			hideHeart = false;
	private	float			pAdd;

	public virtual void Start()
	{
		heart = this.gameObject.guiTexture;
		cam = GameObject.Find("Main Camera").camera;
		guiGameControl = (GuiGameControl)GameObject.Find("UI_Game_Root").GetComponent(typeof(GuiGameControl));
		originCenter.x = heart.pixelInset.x;
		originCenter.y = heart.pixelInset.y;
		originSize.x = heart.pixelInset.width;
		originSize.y = heart.pixelInset.height;
		heartTrans = this.gameObject.transform;
		ratio = Screen.height * 1.0f / 640f;
	}
	
	public virtual void WarnHeart()
	{
		// Repeated calls keep the first startTime, so a running pulse does not restart.
		if(!pingpong)
		{
			pingpong = true;
			startTime = Time.time;
		}
	}

	public virtual void StopWarnHeart()
	{
		pingpong = false;
		// Resetting pAdd matters because LateUpdate subtracts pAdd/2 from the position even when
		// not pulsing.
		pAdd = 0;
		Rect inset = heart.pixelInset;
		inset.width = originSize.x;
		inset.height = originSize.y;
		inset.x = originCenter.x;
		inset.y = originCenter.y;
		heart.pixelInset = inset;
	}
	
	public virtual void ChangeHeart(int index)
	{ 
		StopWarnHeart();
		// index must lie within tex, which holds six textures by default.
		heart.texture = tex[index]; 
	}
	
	public virtual void HideHeart(){ hideHeart = true; }

	public virtual void ShowHeart(){ hideHeart = false; }

	public virtual void LateUpdate()
	{
		if(pingpong)
		{
			// With ratio 1, pAdd rises from 0 to 8 pixels in about 0.53 s and falls back. At 8 the
			// heart is 8 pixels larger and shifted 4 pixels left and down.
			pAdd = Mathf.PingPong((Time.time - startTime) * 15, 8 * ratio);
			Rect sizeInset = heart.pixelInset;
			sizeInset.width = originSize.x + pAdd;
			sizeInset.height = originSize.y + pAdd;
			heart.pixelInset = sizeInset;
		}
		// Holding the transform at zero makes the inset act as plain screen pixels.
		heartTrans.position = Vector3.zero;
		Vector3 uiPosition = cam.WorldToScreenPoint(npc.position + new Vector3(0, 0.5f, 0));
		Rect posInset = heart.pixelInset;
		posInset.x = originCenter.x + uiPosition.x - pAdd / 2;
		posInset.y = originCenter.y + uiPosition.y - pAdd / 2;
		heart.pixelInset = posInset;
		if(guiGameControl.doorClosing || Time.timeScale == 0 || hideHeart)heart.enabled = false;
		else if(!heart.enabled) heart.enabled = true;
	}
}
