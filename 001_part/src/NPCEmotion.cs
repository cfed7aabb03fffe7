/*
 * Shows an emoticon above an NPC's head on a balloon background. Both are screen-space
 * GUITextures, and their pixel insets are recomputed each frame from the NPC's projected position.
 * The coroutines set the icon texture and clear hideEmo for three seconds. LateUpdate turns that
 * flag into visibility, but hides both while the door is closing or the game is paused. Start must
 * run first to cache the insets, the camera and the game control.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCEmotion : MonoBehaviour
{
	public	Transform               npc;
	public	Texture[]		        tex = new Texture[5];
	public	Texture			        disturbEmo;
	public	Texture			        sorryEmo;
	public	Texture			        badMood;
	public	GUITexture		        balloon;			//气泡
	
	private	GUITexture		        emo;
	private	Camera			        cam;
	private	Transform		        balloonTrans;
	private	Transform		        emoTrans;
	private	Vector2			        originCenter;
	private	Vector2			        originBalloon;
	private	float			        ratio;
	private	GuiGameControl	        guiGameControl;
	private	bool			        hideEmo = true;
	private	bool			        dontChangeEmo = false;
	
	public virtual void Start()
	{
		emo = this.gameObject.guiTexture;
		cam = GameObject.Find("Main Camera").camera;
		guiGameControl = (GuiGameControl)GameObject.Find("UI_Game_Root").GetComponent(typeof(GuiGameControl));
		originCenter.x = emo.pixelInset.x;
		originCenter.y = emo.pixelInset.y;
		originBalloon.x = balloon.pixelInset.x;
		originBalloon.y = balloon.pixelInset.y;
		emoTrans = this.gameObject.transform;
		balloonTrans = balloon.gameObject.transform;
		// Once detached, these objects no longer move with the NPC, so LateUpdate pins them and
		// only the insets carry the screen position.
		emoTrans.parent = null;
		balloonTrans.parent = null;
		// Scales the bob height against a 640-pixel screen: at 1280 pixels ratio is 2, so the icon
		// bobs up to 20 pixels.
		ratio = Screen.height * 1.0f / 640f;
		emo.enabled = false;
		balloon.enabled = false;
	}
	
	public virtual IEnumerator ShowEmoticon(int index)
	{
		if(!dontChangeEmo)
		{
			emo.texture = tex[index];
			if(hideEmo)hideEmo = false;
			yield return new WaitForSeconds(3f);
			if(!hideEmo)hideEmo = true;
			// When an index above zero expires, a Delivery NPC that is not walking out switches to
			// the lasting disturb icon.
			if(index > 0)
			{
				NPCControl npcCon = (NPCControl)npc.GetComponent(typeof(NPCControl));
				if(npcCon.npcType == NPCControl.NPCType.Delivery && npcCon.npcState != NPCControl.StateBehaviour.WalkOut)ShowDisturbEmotion();
			}
		}
	}
	
	public virtual IEnumerator ShowEmoticon(string id)
	{
		switch(id)
		{
		    case "TooLongQueue":
			{
				emo.texture = badMood;
				// While set, this flag stops the int overload from changing the icon, and no
				// member here clears it.
				dontChangeEmo = true;
				break;
			}
			case "SoSorry":
			{
				emo.texture = sorryEmo;
				break;
			}
		} 
		// An unknown id keeps the current texture but still shows it for three seconds.
		if(hideEmo)hideEmo = false;
		yield return new WaitForSeconds(3f);
		if(!hideEmo)hideEmo = true;
	}
	
	public virtual void ShowDisturbEmotion()
	{
		// There is no timer here: the icon stays until HideDisturbEmotion runs or a pending
		// ShowEmoticon wait ends.
		emo.texture = disturbEmo;
		if(hideEmo)hideEmo = false;
	}
	
	public virtual void HideDisturbEmotion()
	{
		if(!hideEmo)hideEmo = true;
	}
	
	public virtual void LateUpdate()
	{
		emoTrans.position = new Vector3(0, 0, 10);
		balloonTrans.position = new Vector3(0, 0, 5);
		// Projects a point 3.2 units above the NPC and adds its screen pixels to the offsets saved
		// in Start.
		Vector3 uiPosition = cam.WorldToScreenPoint(npc.position + new Vector3(0, 3.2f, 0));
		Rect emoInset = emo.pixelInset;
		emoInset.x = originCenter.x + uiPosition.x;
		// PingPong moves between 0 and 10*ratio at 10 pixels per second, so only the icon bobs and
		// the balloon stays still.
		emoInset.y = originCenter.y + uiPosition.y + Mathf.PingPong(Time.time * 10, 10 * ratio);
		emo.pixelInset = emoInset;
		Rect balloonInset = balloon.pixelInset;
		balloonInset.x = originBalloon.x + uiPosition.x;
		balloonInset.y = originBalloon.y + uiPosition.y;
		balloon.pixelInset = balloonInset;
		if(!hideEmo)
		{
			if(guiGameControl.doorClosing || Time.timeScale == 0)
			{
				emo.enabled = false;
				balloon.enabled = false;
			}
			else
			{
				emo.enabled = true;
				balloon.enabled = true;
			}
		}
		else
		{
			if(emo.enabled)
			{
				emo.enabled = false;
				balloon.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Start unparented both objects, so destroying the NPC would leave them behind.
	/// </summary>
	public virtual void DisableEmotion() 
	{ 
		Destroy(emoTrans.gameObject); 
		Destroy(balloonTrans.gameObject); 
	}
}
