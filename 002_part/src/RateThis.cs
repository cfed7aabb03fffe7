/*
 * Counts app sessions in PlayerPrefs and, once enough have passed without a rating, shows a
 * centred rating dialog while a blocker object is active. Start decides whether to show it this
 * session. OnGUI draws it each frame, and its three buttons save the player's choice to
 * PlayerPrefs, clear the flag and hide the blocker.
 */
using UnityEngine;

public class RateThis : MonoBehaviour {
	
	public Texture2D DialogboxTex;
	public GUIStyle heading;
	public GUIStyle body;
	public GUIStyle button;
	
	private string infotex;
	private bool doratethis;
	
	public GameObject blocker;
	
	public int Width = 300; //width of the window
	public int Height = 440; //height of the window
	
	//Recommended
	private string AppIdNum = "000000000"; //Apps unique number used to locate app on iTunes
	private string AppNameText = "bookstore-dash";
	
	/// <summary>
	/// Start compares with a strict greater-than, so with 4 the dialog first appears on the fifth
	/// counted session.
	/// </summary>
	private int TriggerAfterRuns = 4; //Number of sessions before displaying the dialog (Users preference if not rated)
	
	private string HeadingText = "Enjoying Bookstore Dash?";
	private string BodyText ="If so please rate this game with 5 stars on the App Store so we can keep the updates coming.";
	
	public bool DemoShow = true;
	
	void Start ()
	{
		doratethis = false;
		
		// This returns before the count is raised, so opting out also stops sessions being
		// counted.
		if(PlayerPrefs.GetInt("NeverRate") > 0) //if we have seen the dialog all ready and choose not to be asked again exit
		{
			return;
		}
		
		int RunCount = PlayerPrefs.GetInt("RunCount");
		RunCount++;
		PlayerPrefs.SetInt("RunCount",RunCount);
		Debug.Log("runcount = "+RunCount);
		
		
		
		if (PlayerPrefs.GetInt("Rated") == 0 && RunCount > TriggerAfterRuns)
		{
			doratethis = true;
		} 		
		
		
		
		// When set, this overrides both the rating check and the run count, so the dialog shows on
		// every session that has not opted out.
		if (DemoShow)
		{
			doratethis = true;
		}
		
		if(doratethis)
		{
			blocker.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Reports whether the dialog is showing this session.
	/// </summary>
	public bool RateThisActive () 
	{
		return doratethis;
	}
	
	void OnGUI()
	{
		if(!doratethis)
		{
			return;
		}

		int halfwidth = Screen.width/2;
		int halfheight = Screen.height/2;
		
		int wx = halfwidth - Width/2;
		int wy = halfheight - Height/2;
		// The buttons sit at 4, 6 and 8 tenths of the height, which gives offsets of 176, 264 and
		// 352 when the height is 440.
		int Hh = Height/10;

		GUI.DrawTexture(new Rect(wx,wy,Width,Height), DialogboxTex);
		GUI.Label(new Rect(wx,wy+(20),Width,30),HeadingText ,heading);
		GUI.Label(new Rect(wx,wy+(60),Width,100),BodyText, body);
		
		
		
		if(GUI.Button(new Rect(wx+10,wy+(Hh*4),Width-20,60),"Yes rate it!",button))
		{
			infotex = "https://play.google.com/store/apps/details?id=th.co.dralano.bookstoredash";
			Application.OpenURL(infotex);
			doratethis = false;
			
			PlayerPrefs.SetInt("Rated",1);
			blocker.SetActiveRecursively(false);
			
		}
		
		if(GUI.Button(new Rect(wx+10,wy+(Hh*6),Width-20,60),"Don't ask again",button))
		{
			PlayerPrefs.SetInt("NeverRate",1);
			doratethis = false;
			blocker.SetActiveRecursively(false);
			
		}
		
		// Zeroing RunCount restarts the wait, so the dialog returns after another
		// TriggerAfterRuns+1 sessions.
		if(GUI.Button(new Rect(wx+10,wy+(Hh*8),Width-20,60),"Remind me later",button))
		{
			PlayerPrefs.SetInt("NeverRate",0);
			PlayerPrefs.SetInt("RunCount",0);
			PlayerPrefs.SetInt("Rated", 0);
			doratethis = false;
			blocker.SetActiveRecursively(false);
		}			
		
	}
}
