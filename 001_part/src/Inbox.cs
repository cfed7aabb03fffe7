/*
 * Fetches a user's gifts from a web service into three parallel lists and reports gift acceptance
 * back to it. ShowInbox posts the user id, decodes the JSON reply's data rows, and appends each
 * row's name, id and sender at the same index in names, giftIds and ids. AcceptGift posts one gift
 * id and gives its callback a success flag together with the caller's index, so the caller can
 * match the result to a list entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Inbox : MonoBehaviour
{
	[HideInInspector]
	public List<string> names;
	[HideInInspector]
	public List<string> giftIds;
	[HideInInspector]
	public List<string> ids;

	private string webURL;

	public Inbox ()
	{
		names = new List<string> ();
		giftIds = new List<string> ();
		ids = new List<string> ();
		webURL = "http://www.gamebackend.example/api/gift";
	}

	public virtual IEnumerator ShowInbox (string me, Boo.Lang.ICallable callback)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("me", me);
		WWW w = new WWW (webURL + "/show", form);
		yield return w;
		if (w.error != null) {
			Debug.Log ("error: " + w.error);
		} else {
			IDictionary result = MiniJSONDecode.Json.Deserialize (w.text) as IDictionary;
			IList rows = result ["data"] as IList;

			foreach (IDictionary row	in	 rows) {
				names.Add ((string)row ["name"]);
				giftIds.Add ((string)row ["id"]);
				ids.Add ((string)row ["sender"]);
			}

		}
		// Runs whether or not the request failed, so this callback signals completion, not
		// success.
		callback.Call (new object[0]);
	}

	public virtual IEnumerator AcceptGift (int index, string giftId, Boo.Lang.ICallable callback)
	{
		bool isSuccess = true;
		WWWForm form = new WWWForm ();
		form.AddField ("id", giftId);
		
		WWW w = new WWW (webURL + "/accept", form);
		yield return w;
		if (w.error != null) {
			Debug.Log ("error: " + w.error);
			isSuccess = false;
		}
		// The index is passed straight through and is not checked against the lists here.
		callback.Call (new object[] { isSuccess, index });
	}
}
