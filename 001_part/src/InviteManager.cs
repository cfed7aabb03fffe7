/*
 * Runs the scene for inviting Facebook friends: it finds the Facebook, invite and data components,
 * opens the curtains, shows the loading panels and asks InviteFriends for friends who can still be
 * invited. CallbackGetFriend spreads the result over pages of MaxIndex board slots with a default
 * picture for each, and sets a flag so that Update starts GetProfileImage, which downloads
 * pictures one friend at a time and redraws the current page after each. A slot button turns page
 * and slot into an index into the friend lists and opens the Facebook request dialog. When the
 * dialog completes, the player gets 50 money, the invite is sent, and CallbackInvited removes that
 * friend from the three parallel lists and redraws from page 0. The shared loading flag blocks
 * paging and is cleared by the friend callback, the cancel button or a 30-second timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSONDecode;
using Prime31;



[Serializable]
public class InviteManager : MonoBehaviour
{
	
	/**
 	 * Variable
	 */
	readonly int MaxIndex = 6;
	public GameObject[] panelInvite;
	public GameObject[] panelLoading;
	public GameObject panelDialog;
	public UILabel textDialog;
	
	public FacebookUtil facebookUtil;
	public InviteFriends inviteFriend;
	
	public DataManager dataManager;
	public ShopProfile shopProfile;
	
	public Texture defaultImg = null;
	public Material[] profileMat = null;
	public UITexture[] profilePic = null;
	public UILabel[] txtName = null;
	
	public GameObject[] board = null;
	public GameObject[] nameObj = null;
	public GameObject[] inviteButton = null;
	public GameObject[] baseObj = null;
	public GameObject nextButton;
	public GameObject prevButton;
	public UIGrid grid;
	public UIDraggablePanel draggablePanel;
	public Transform gridTrans;
	
	public GameObject screenFilter;
	public GameObject leftCurtain;
	public GameObject rightCurtain;
	public float curtainMoveSpeed;
	public GameObject loadingImg;
	
	public GameObject noFriends;
	public GameObject emptyUI;
	
	/// <summary>
	/// Parallel to inviteFriend.ids and inviteFriend.names by index, which is why CallbackInvited
	/// removes the same index from all three.
	/// </summary>
	List<Texture> profileImgs = new List<Texture>();
	
	int page = 0;
	int maxPage = 0;
	/// <summary>
	/// Set by CallbackGetFriend and cleared by Update, so the picture coroutine starts once, from
	/// the main loop.
	/// </summary>
	bool loadImgs = false;
	/// <summary>
	/// True from Start until the friend reply, the cancel button or the timeout; CallbackGetFriend
	/// does nothing once it is false, so a reply arriving after a timeout or cancel is ignored.
	/// </summary>
	bool loading = false;
	int inviteIndex = 0;
	
	// Timeout
	public GameObject panelTimeout;
	public UILabel timeoutLabel;
	
	// Sound
	public AudioListener listener;
	public AudioSource sfx;
	public AudioClip loadingSound;
	
	/// <summary>
	/// Escape returns to the leaderboard only while this is true, which MoveCurtain allows only
	/// after the curtains have fully opened.
	/// </summary>
	bool canBack = false;
	
	
	/**
 	 * Event
	 */
    new public virtual void Start() 
	{ 	
		// GameObject.Find returns null if no object has that name, and GetComponent on null
		// throws, so these listener objects must exist when this scene starts.
		facebookUtil = (FacebookUtil)GameObject.Find("FacebookListener").GetComponent(typeof(FacebookUtil));
		inviteFriend = (InviteFriends)GameObject.Find("InviteListener").GetComponent(typeof(InviteFriends));
		
		dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
		shopProfile = this.dataManager.shopProfile;
		
		// The curtains open while the board is hidden and the loading panels show; the timeout
		// coroutine runs alongside the friend request.
		StartCoroutine(MoveCurtain(1));
		SetPanel(false, true);
		loading = true;
		StartCoroutine(this.TimeOutLogIn());
		this.RequestFriend();
		
		if(SoundManager.soundOn) AudioListener.volume = 1.0f;
		else AudioListener.volume = 0.0f;
		timeoutLabel.text = TextManager.GetText("Timeout");
    }
	
	public virtual IEnumerator LoadLeaderboard()
	{
		// Waiting for the closing curtain means the level loads only after the loading image has
		// appeared.
		yield return StartCoroutine(MoveCurtain(0));
		Application.LoadLevel("Leaderboard");
	}
	
	public virtual void NextPage()
	{
		// maxPage - 1 is the last page index; with 13 friends maxPage is 3, so pages run 0 to 2.
		if(!loading && page < maxPage - 1)
		{
			page ++;
			hideInviteBoardProfile();
			showInviteBoardProfile(page);
			Debug.Log("Page : " + page);
		}
	}
	
	public virtual void PreviousPage()
	{
		if(!loading && page > 0)
		{
			page --;
			hideInviteBoardProfile();
			showInviteBoardProfile(page);
			Debug.Log("Page : " + page);
		}
	}
	
	public virtual void Invited0()
	{
		// The slot number is offset by the page; on page 2, slot 3 gives index 2*6+3 = 15.
		this.inviteIndex = this.page * this.MaxIndex + 0;
		ShowDialog();
	}
	public virtual void Invited1()
	{
		this.inviteIndex = this.page * this.MaxIndex + 1;
		ShowDialog();
	}
	public virtual void Invited2()
	{
		this.inviteIndex = this.page * this.MaxIndex + 2;
		ShowDialog();
	}
	public virtual void Invited3()
	{
		this.inviteIndex = this.page * this.MaxIndex + 3;
		ShowDialog();
	}
	public virtual void Invited4()
	{
		this.inviteIndex = this.page * this.MaxIndex + 4;
		ShowDialog();
	}
	public virtual void Invited5()
	{
		this.inviteIndex = this.page * this.MaxIndex + 5;
		ShowDialog();
	}
	public virtual void Invited6()
	{
		this.inviteIndex = this.page * this.MaxIndex + 6;
		ShowDialog();
	}
	public virtual void Invited7()
	{
		this.inviteIndex = this.page * this.MaxIndex + 7;
		ShowDialog();
	}
	public virtual void Invited8()
	{
		this.inviteIndex = this.page * this.MaxIndex + 8;
		ShowDialog();
	}
	public virtual void Invited9()
	{
		this.inviteIndex = this.page * this.MaxIndex + 9;
		ShowDialog();
	}

	/// <summary>
	/// Handlers are added on every call, and each of the two handlers removes both, so only one
	/// pair stays attached per open dialog.
	/// </summary>
	public virtual void ShowDialog()
	{
		Dictionary<string,string> dict = new Dictionary<string,string>();
		dict.Add( "app_id", "YOUR_FACEBOOK_APP_ID" );
		dict.Add( "message", TextManager.GetText("FB_Request") );
		dict.Add( "to", this.inviteFriend.ids[this.inviteIndex] );
		
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
		
		FacebookAndroid.showDialog("apprequests", dict);
	}
	
	public virtual void dialogCompletedEvent( string url )
	{
		// Only a completion URL containing "request" counts as a sent invite; any other URL just
		// detaches the handlers.
		if( url.IndexOf( "request" ) != -1 )
		{
			// The reward is added and saved before SendInvite runs, so it does not depend on the
			// server result.
			this.shopProfile.myMoney = this.shopProfile.myMoney + 50;
			this.dataManager.SaveData();
			this.textDialog.text = TextManager.GetText("DialogInvite");
			this.panelDialog.SetActiveRecursively(true);
			// Shows the board together with the loading panels until CallbackInvited hides
			// loading.
			this.SetPanel(true,true);
			Debug.Log(this.inviteIndex + " : " + this.inviteFriend.ids.Count);
			StartCoroutine( this.inviteFriend.SendInvite( this.facebookUtil.meId, this.inviteFriend.ids[this.inviteIndex], this.CallbackInvited ) );
		}
	
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
	}
	
	public virtual void dialogFailedEvent( P31Error error )
	{
		Debug.Log( "dialogFailedEvent : " +  error );
		
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
	}

	
	public virtual void HideDialog()
	{
		this.panelDialog.SetActiveRecursively(false);
	}
	
	
	public virtual void CallbackInvited( bool isSuccess )
	{
		// isSuccess is not checked; the invited friend is removed from all three lists either way,
		// and the view goes back to page 0.
		this.page = 0;
		this.SetPanel(true,false);
		this.inviteFriend.ids.RemoveAt(this.inviteIndex);
		this.inviteFriend.names.RemoveAt(this.inviteIndex);
		this.profileImgs.RemoveAt(this.inviteIndex);
		hideInviteBoardProfile();
		showInviteBoardProfile(page);
		int num = this.inviteFriend.ids.Count;
		// Ceiling of num / 6: 12 friends give 2 pages, 13 give 3.
		if(num % this.MaxIndex == 0) maxPage = num / this.MaxIndex;
		else maxPage = num / this.MaxIndex + 1;
		Debug.Log( "total friend : " + this.inviteFriend.ids.Count );
	}
	
	public virtual void RequestFriend()
	{
		this.hideInviteBoardProfile();
		this.page = 0;
		List<string> friendsId = new List<string>();
		// Copies the untyped friend id list into a string list, casting each entry, for GetFriend.
		for(int i = 0; i < this.facebookUtil.friendIds.Count; i++)
		{
			friendsId.Add ((string)this.facebookUtil.friendIds[i]);
		}
		StartCoroutine( this.inviteFriend.GetFriend(this.facebookUtil.meId, friendsId, this.CallbackGetFriend) );
	}
	
	public virtual void Update()
	{
		if(loadImgs)
		{
			loadImgs = false;
			StartCoroutine(GetProfileImage());
		}
		// The next and previous buttons are only refreshed while the board panel is active.
		if(panelInvite[0].active)
		{
			if(page < maxPage - 1) nextButton.SetActiveRecursively(true);
			else nextButton.SetActiveRecursively(false);
			if(page > 0) prevButton.SetActiveRecursively(true);
			else prevButton.SetActiveRecursively(false);
		}
		
		// PingPong moves the empty-list art between y 0 and 20 at 15 units per second.
		float newY = 0 + Mathf.PingPong(Time.time*15, 20);
		Vector3 temp1 = emptyUI.transform.localPosition;
		temp1.y = newY;
		emptyUI.transform.localPosition = temp1;
		
		if(Input.GetKeyUp(KeyCode.Escape) && canBack) StartCoroutine( LoadLeaderboard() );
	}
	
	public virtual void CallbackGetFriend()
	{
		if(loading)
		{
			profileImgs.Clear();
			string userID = string.Empty;
			int num = this.inviteFriend.ids.Count;
			if(num > 0)
			{	
				noFriends.active = false;
				emptyUI.active = false;
				// Same ceiling as in CallbackInvited: 7 friends give 2 pages.
				if(num % this.MaxIndex == 0) maxPage = num / this.MaxIndex;
				else maxPage = num / this.MaxIndex + 1;
				SetPanel(true,false);
				for(int i = 0; i < num; i++)
				{
					// Every friend gets a default picture first, so each index exists before
					// downloads replace them.
					this.profileImgs.Add(defaultImg);
				}
				
				hideInviteBoardProfile();
		    	showInviteBoardProfile(page);
				loadImgs = true;
			}
			else
			{
				SetPanel(false,false);
				
				UILabel text = (UILabel)noFriends.GetComponent(typeof(UILabel));
				text.text = TextManager.GetText("NoInviteFriend");
				
				noFriends.active = true;
				emptyUI.active = true;
			}
			loading = false;
		}
	}
	
	/// <summary>
	/// For each friend it first asks the Graph picture endpoint for metadata without redirect and
	/// reads data.is_silhouette; only a real picture is then downloaded as a square texture,
	/// otherwise defaultImg stays. The loop re-reads ids.Count on each pass and redraws the current
	/// page after every friend, so pictures appear one by one.
	/// </summary>
	public virtual IEnumerator GetProfileImage()
	{
		int iNumber = 0;
		while( iNumber < this.inviteFriend.ids.Count )
		{
			string url = "https://graph.facebook.com/" + this.inviteFriend.ids[iNumber] + "/picture?redirect=false";
			WWW w = new WWW( url );
			yield return w;
			
			// On a request error the default picture is kept and the loop moves on.
			if( w.error == null && w.text != null )
			{
				IDictionary result = Json.Deserialize(w.text) as IDictionary;		
				IDictionary data = (IDictionary)result["data"];
				bool is_silhouette = (bool)data["is_silhouette"];
				
				if( !is_silhouette )
				{
					url = "https://graph.facebook.com/" + this.inviteFriend.ids[iNumber] + "/picture?type=square";
					WWW _w = new WWW( url );
					yield return _w;
					this.profileImgs[iNumber] = _w.texture;
				}
			}
			this.showInviteBoardProfile(this.page);
			
			iNumber++;
		}
	}
	
	public virtual void showInviteBoardProfile(int aPage)
	{
		int num = 0;
		int numFriend = this.inviteFriend.ids.Count;
		if(numFriend > 0)
		{
			
            // num is the exclusive end index, the smaller of (aPage+1)*6 and the friend count.
            if ((aPage + 1) * this.MaxIndex < this.inviteFriend.ids.Count)
                num = (aPage + 1) * this.MaxIndex;
            else
                num = this.inviteFriend.ids.Count;
			// On a partly filled last page the unused slots are hidden: 13 friends on page 2 give
			// num 13, 13 % 6 = 1, so slots 1 to 5 are hidden and only slot 0 (friend 12) shows.
			if(num % this.MaxIndex != 0 || num == 0)
			{
				int count = num % this.MaxIndex;
				for(int i = count; i < this.MaxIndex; i++)
				{
					board[i].SetActiveRecursively(false);
				}
			}
			
			for( int j = aPage * this.MaxIndex; j < num; j++ )
			{
				board[j % this.MaxIndex].SetActiveRecursively(true);
				
				SetProfileImg(j);
				// The text before the first space becomes the first line, cut to 7 characters plus
				// ".." when the space is past index 8. The rest becomes the second line, cut the
				// same way when the whole name is at least 17 long and the rest at least 7.
				// "Abcdefghij Klmnopqrst" gives "Abcdefg.." and "Klmnopq..". A name with no space
				// keeps its full text and an empty second line.
				string firstName = this.inviteFriend.names[j];
				int length = firstName.Length;
				string name = firstName;
				string lastName = null;   
                // If failed to read name.
                try
                {
                    for (int i = 0; i < length; i++)
                    {
                        if (firstName[i].ToString() == " ")
                        {
                            if (i <= 8)
                                name = firstName.Substring(0, i);
                            else
                            {
                                name = firstName.Substring(0, 7);
                                name = name + "..";
                            }
                            if (length >= 17 && length - (i + 1) >= 7)
                            {
                                lastName = firstName.Substring(i + 1, 7);
                                lastName = lastName + "..";
                            }
                            else
                                lastName = firstName.Substring(i + 1, length - (i + 1));
                            break;
                        }
                    }
                }
                catch (Exception) {;}
				
				txtName[j % this.MaxIndex].text = name + "\n" + lastName;
			}
			// The grid is laid out again after slots were switched on or off.
			this.grid.repositionNow = true;
		}
		else
		{
			// With no friends left, every slot is hidden and the no-friends message is shown.
			for(int i = 0; i < this.MaxIndex; i++)
			{
				board[i].SetActiveRecursively(false);
			}
			
			UILabel text = (UILabel)noFriends.GetComponent(typeof(UILabel));
				text.text = TextManager.GetText("NoInviteFriend");
				
				noFriends.active = true;
				emptyUI.active = true;
		}
	}
	
	public virtual void hideInviteBoardProfile()
	{
	    // Only scrolls the draggable panel back to its start; the slots themselves are not
	    // deactivated here.
	    draggablePanel.ResetPosition();
	}
	
	/// <summary>
	/// The loading parameter hides the field of the same name; it only toggles the loading panels
	/// and never changes the flag.
	/// </summary>
	public virtual void SetPanel(bool boardPanel, bool loading)
	{
		panelInvite[0].SetActiveRecursively(boardPanel);
		panelInvite[1].SetActiveRecursively(boardPanel);
		
		panelLoading[0].SetActiveRecursively(loading);
		panelLoading[1].SetActiveRecursively(loading);
		panelLoading[2].SetActiveRecursively(loading);
	}
	
	public virtual void SetProfileImg(int index)
	{
		// A new material is created on every call, with the picture of the given friend, and put
		// on that friend's slot.
		Material mat = new Material(Shader.Find("Unlit/Transparent Colored (AlphaClip)"));
		mat.mainTexture = this.profileImgs[index];
		this.profilePic[index % MaxIndex].material = mat;
	}
	
	/// <summary>
	/// 0 closes the curtains to ±1.3, plays the loading sound and shows the loading image, taking
	/// curtainMoveSpeed plus one second; any other value opens them to ±5 and then allows Escape.
	/// </summary>
	public virtual IEnumerator MoveCurtain(int slideIn)
	{
		if(slideIn == 0)
		{
			canBack = false;
			screenFilter.SetActiveRecursively(true);
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(1.3f, 0,0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-1.3f, 0,0));
			yield return new WaitForSeconds(curtainMoveSpeed);
			SoundManager.PlaySound(sfx,loadingSound,false);
			yield return new WaitForSeconds(0.5f);
			loadingImg.SetActiveRecursively(true);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			canBack = false;
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(5,0,0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-5,0,0));
			yield return new WaitForSeconds(curtainMoveSpeed+0.5f);
			screenFilter.SetActiveRecursively(false);
			canBack = true;
		}
	}
	
	public virtual void ClickButton(GameObject button)
	{
		if(button.name == "ButtonOkTimeout") panelTimeout.SetActiveRecursively(false);
		// Cancel leaves the same empty screen as an empty friend list and clears loading, so a
		// later friend reply is ignored.
		if(button.name == "ButtonCancelLoad")
		{
			SetPanel(false,false);
			
			UILabel text = (UILabel)noFriends.GetComponent(typeof(UILabel));
			text.text = TextManager.GetText("NoInviteFriend");
				
			noFriends.active = true;
			emptyUI.active = true;
			loading = false;
		}
	}
	
	public virtual IEnumerator TimeOutLogIn()
	{
		yield return new WaitForSeconds(30);
		
		// Only a request still pending after 30 seconds is cut off; clearing loading also makes
		// CallbackGetFriend ignore a late reply.
		if(loading)
		{
			panelLoading[0].SetActiveRecursively(false);
			panelLoading[1].SetActiveRecursively(false);
			panelLoading[2].SetActiveRecursively(false);
			loading = false;
			panelTimeout.SetActiveRecursively(true);
		}
	}
}
