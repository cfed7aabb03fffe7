/*
 * Wraps the Android Facebook plugin as a single persistent game object that logs in, fetches the
 * player's and friends' identities, and posts preset wall messages. Login subscribes to the
 * plugin's session events, and a successful login then asks for publish permission. The friends
 * fetch is a callback chain: the "me" request runs first, and only if it succeeds does the friends
 * request run. Posting is gated by reachability and a stored login flag. Each post reads the
 * message and icon fields, so they must be set just before PostToWall.
 */
using UnityEngine;
using Prime31;
using Boo.Lang;

using System.Collections;
using System.Collections.Generic;

using MiniJSONDecode;

[System.Serializable]
public class FacebookUtil : MonoBehaviour
{
	/// <summary>
	/// Filled by MeHandler from the "id" and "name" keys of the "me" graph response.
	/// </summary>
	[HideInInspector] public string meId;
	[HideInInspector] public string meName;
	/// <summary>
	/// Parallel to friendNames: index i of each list describes the same friend, in the order of the
	/// response's "data" array.
	/// </summary>
	[HideInInspector] public ArrayList friendIds;
	[HideInInspector] public ArrayList friendNames;

	/// <summary>
	/// Set only after a full friend list has been parsed, and never reset here.
	/// </summary>
	[HideInInspector] public bool meAndFriendReady = false;

	private string[] READ_PERMISSION = new string[]{ "email" } ;
	private string[] WRITE_PERMISSION = new string[]{ "publish_actions" } ;

	private string LINK = "https://www.facebook.com/dralano.play";
	private string LINKNAME = "Bookstore Dash | Game on iOS/Android";
	private string CAPTION = "Dash to catch all things in the busiest bookstore!";
	
	private string screenshotFilename = "capture.png";

	/// <summary>
	/// Shared state for PostToWall, written by PostStartGame or PostAchievement immediately before
	/// each post.
	/// </summary>
	private string message;
	private string iconURL;

	private ICallable callBackSucceeded;
	private ICallable callBackFailed;

	private ICallable purchaseSucceeded;
	private ICallable purchaseFailed;

	private ICallable meAndFriendCallback;
	/// <summary>
	/// Blocks overlapping fetches; it is cleared on every exit path of MeHandler and
	/// FriendsHandler.
	/// </summary>
	private bool isGettingMeFriend = false;

	void Awake()
	{
		// The count includes this instance, so more than one means another copy already survived;
		// destroying this one keeps one listener on the plugin events.
		if(FindObjectsOfType(typeof(FacebookUtil)).Length > 1)
		{
			DestroyImmediate(gameObject);
			return;
		}

		FacebookAndroid.init(true);
		
		friendIds = new ArrayList();
		friendNames = new ArrayList();
		
		DontDestroyOnLoad(transform.gameObject);
	}

	/// <summary>
	/// Returns true when a session already exists or a login was started, and false only when the
	/// network is unreachable, in which case neither callback is invoked.
	/// </summary>
	public bool Connect(ICallable succeeded, ICallable failed)
	{
		Debug.Log("Connect");
		
		bool hasConnect = false;
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if(FacebookAndroid.isSessionValid())
			{
				// With a valid session, success runs synchronously and the publish reauthorization
				// step is skipped.
				succeeded.Call(new object[0]);
				hasConnect = true;
			}
			else
			{
				callBackSucceeded = succeeded;
				callBackFailed = failed;
				
				// These handlers unsubscribe themselves, so repeated Connect calls do not stack
				// subscriptions once each login resolves.
				FacebookManager.sessionOpenedEvent += LoggedInSucceeded;
				FacebookManager.loginFailedEvent += LoggedInFailed;

				FacebookAndroid.loginWithReadPermissions(READ_PERMISSION);
				Debug.Log("Login");
				hasConnect = true;
			}
		}
		
		return hasConnect;
	}
	
	public void Logout()
	{
		FacebookAndroid.logout();
	}

	public void GetMeAndFriends(ICallable callback)
	{
		if(!isGettingMeFriend)
		{
			GetMe();
			// The callback is stored after GetMe starts; this works because MeHandler is reached
			// through the plugin's asynchronous callback.
			meAndFriendCallback = callback;
			isGettingMeFriend = true;
		}
	}

	public void PostStartGame()
	{
		if(!IsReadyToPost())
			return;		

		// The key makes the start-game post happen once per install. It is written right after the
		// asynchronous post is issued, whatever the post's outcome.
		if(PlayerPrefs.HasKey("HavePlayedOnce"))
			return;
		
		message = "I have started playing Bookstore Dash on iOS/Android. Why don't you come and join us!";
		iconURL = "http://www.bookstoredash.example/download/icon-256.jpg";
		
		PostToWall();
		
		PlayerPrefs.SetInt("HavePlayedOnce", 1);
	}

	public bool PostAchievement(string achievementID)
	{
		if( !IsReadyToPost())
			return false;

		string messageText = null;
		string icon = null;
		
		// For example, "th.co.dralano.bookstoredash.master" gives icon "master", so the icon URL
		// ends in "icon-master.jpg".
		switch(achievementID)
		{
			case "th.co.dralano.bookstoredash.firstday":
				messageText = "I have started my first day in Bookstore Dash";
				icon = "firstday";
				break;
				
			case "th.co.dralano.bookstoredash.firstitem":
				messageText = "I have learned how to spend money in Bookstore Dash";
    			icon = "firstitem";
				break;
				
			case "th.co.dralano.bookstoredash.perfectday":
				messageText = "I have made a perfect day with no customer stomp out in Bookstore Dash";
				icon = "perfectday";
				break;
				
			case "th.co.dralano.bookstoredash.connected":
				messageText = "I have made connections with all players in Bookstore Dash";
				icon = "connected";
				break;
				
			case "th.co.dralano.bookstoredash.beginner":
				messageText = "With 1000 hearts, I have been a Dash beginner";
				icon = "beginner";
				break;
				
			case "th.co.dralano.bookstoredash.master":
				messageText = "With 5000 hearts, I have been a Dash Master";
				icon = "master";
				break;
				
			case "th.co.dralano.bookstoredash.legend":
				messageText = "With 10000 hearts, I have been a Dash Legend";
				icon = "legend";
				break;
		}
		
		message = messageText + ". Come and see could you achieve this as well!";
		iconURL = "http://www.bookstoredash.example/download/icon-" + icon + ".jpg";

		PostToWall();
		return true;
	}

	public void PurchaseItem(string itemId, ICallable succeededCallback, object failedCallback)
	{
	}
	
	//**********************************
	// Acquire me and friends
	//**********************************
	
	void PostToWall()
	{
		Facebook.instance.postMessageWithLinkAndLinkToImage(message, LINK, LINKNAME, iconURL, CAPTION, CompleteHandler);
	}

	void GetMe()
	{
		Facebook.instance.graphRequest("me", HTTPVerb.GET, null, MeHandler);
	}

	/// <summary>
	/// On error, the callback fires with no arguments, exactly as on success; callers tell the
	/// outcomes apart through meAndFriendReady and the filled fields.
	/// </summary>
	void MeHandler(string error, object data)
	{
		if(error == null)
		{
			var dic = data as Dictionary<string,object>;
			meId = dic["id"] as string;
			meName = dic["name"] as string;
		}
		else
		{
			// Get friend information failed
			
			meAndFriendCallback.Call(new object[0]);
			isGettingMeFriend = false;
			return;
		}
			
		GetFriends();
	}


	void GetFriends()
	{
		Facebook.instance.getFriends(FriendsHandler);
	}

	void FriendsHandler(string error, object data)
	{
		// Clearing the lists only after this check keeps the previous friend list when a request
		// fails.
		if(error != null || data == null)
		{
			meAndFriendCallback.Call(new object[0]);
			isGettingMeFriend = false;
			return;
		}

		friendIds.Clear();
		friendNames.Clear();

		// The data is turned back into a string and parsed again; a top-level "data" array of
		// objects with "id" and "name" is expected.
		var json = MiniJSONDecode.Json.Deserialize(data.ToString()) as IDictionary;
		var list = json["data"] as IList;
		foreach(IDictionary item in list) 
		{
			friendIds.Add(item["id"]);
			friendNames.Add(item["name"]);
		}
		
		meAndFriendCallback.Call(new object[0]);
		isGettingMeFriend = false;
		meAndFriendReady = true;
	}
	
	void PurchaseHandler(string data)
	{
	}
	
	//**********************************

	void LoggedInSucceeded()
	{
		// Reauthorization handlers are attached only after login and remove themselves in either
		// outcome.
		FacebookManager.reauthorizationSucceededEvent += ReAuthorizeationSucceeded;
		FacebookManager.reauthorizationFailedEvent	  += ReAuthorizeationFailed;

		FacebookManager.sessionOpenedEvent -= LoggedInSucceeded;
		FacebookManager.loginFailedEvent -= LoggedInFailed;

		Debug.Log("LoggedInSucceeded");
		
		PlayerPrefs.SetInt("LogInFB", 1);
		
		// Success is reported before publish permission is requested, so a post made right away
		// may run without write permission.
		callBackSucceeded.Call(new object[0]);
		FacebookAndroid.reauthorizeWithPublishPermissions(WRITE_PERMISSION, FacebookSessionDefaultAudience.Everyone);
	}

	void LoggedInFailed(P31Error error)
	{
		FacebookManager.sessionOpenedEvent -= LoggedInSucceeded;
		FacebookManager.loginFailedEvent -= LoggedInFailed;

		Debug.Log("LoggedInFailed");
		callBackFailed.Call(new object[]{ error });
	}

	void ReAuthorizeationSucceeded()
	{
		FacebookManager.reauthorizationSucceededEvent -= ReAuthorizeationSucceeded;
		FacebookManager.reauthorizationFailedEvent	  -= ReAuthorizeationFailed;

		Debug.Log("ReAuthorizeationSucceeded");
	}

	void ReAuthorizeationFailed(P31Error error)
	{
		FacebookManager.reauthorizationSucceededEvent -= ReAuthorizeationSucceeded;
		FacebookManager.reauthorizationFailedEvent	  -= ReAuthorizeationFailed;

		Debug.Log("ReAuthorizeationFailed");
	}
	
	/// <summary>
	/// Completion handler for PostToWall: errors are logged, and results go to Utils.logObject.
	/// </summary>
	void CompleteHandler(string error, object result)
	{
		if(error != null)
			Debug.LogError(error);
		else
			Utils.logObject(result);
	}
	
	private bool IsReadyToPost()
	{
		// A reachable network plus the "LogInFB" key, set in LoggedInSucceeded, counts as logged
		// in; the live session itself is not checked.
		var logined = (Application.internetReachability != NetworkReachability.NotReachable);

		if(logined)
			logined = PlayerPrefs.HasKey("LogInFB");
		
		return logined;
	}
}
