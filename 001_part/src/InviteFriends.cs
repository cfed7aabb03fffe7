using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSONDecode;

/// <summary>
/// Asks the game server which Facebook friends do not play yet, and tells it of an invitation.
/// </summary>
[Serializable]
public class InviteFriends : MonoBehaviour
{
	[HideInInspector]
	public List<string> ids = new List<string>();

	[HideInInspector]
	public List<string> names = new List<string>();

	private string webURL = "http://www.game-server.example/api/invite";

	public virtual void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Fills ids with the friends the server names, and names from the Facebook friend list, then
	/// calls back. On an error there is no answer, so the caller's time-out shows.
	/// </summary>
	public virtual IEnumerator GetFriend(string me, List<string> friendIds, Action callback)
	{
		ids = new List<string>();
		names = new List<string>();
		WWWForm form = new WWWForm();
		form.AddField("me", me);
		foreach (string friend in friendIds)
		{
			form.AddField("fbid[]", friend);
		}
		WWW w = new WWW(webURL + "/getfriend", form);
		yield return w;
		if (w.error != null)
		{
			Debug.Log("error: " + w.error);
			yield break;
		}
		FacebookUtil facebookUtil = (FacebookUtil)GameObject.Find("FacebookListener").GetComponent(typeof(FacebookUtil));
		IDictionary result = Json.Deserialize(w.text) as IDictionary;
		foreach (IDictionary row in (IList)result["data"])
		{
			string id = (string)row["fbid"];
			ids.Add(id);
			names.Add((string)facebookUtil.friendNames[facebookUtil.friendIds.IndexOf(id)]);
		}
		callback();
	}

	public virtual IEnumerator SendInvite(string me, string friendId, Action<bool> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("me", me);
		form.AddField("fbid", friendId);
		WWW w = new WWW(webURL + "/send", form);
		yield return w;
		if (w.error != null)
		{
			Debug.Log("error: " + w.error);
		}
		callback(w.error == null);
	}
}
