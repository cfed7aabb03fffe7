/*
 * Keeps a leaderboard component alive across scenes that posts forms to a score server. GetScores
 * replaces the parallel ids, names and scores lists, posts the row limit and any friend ids, and
 * fills the lists from the rows under "data" in the JSON reply. When friends are given it also
 * appends the local player, with the id prefixed by "0" and a score summed from the saved level
 * list. The callback runs whether or not the request failed, so after an error the lists are
 * empty. SubmitScore posts one id, name and score and only logs a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSONDecode;

[Serializable]
public class Leaderboard : MonoBehaviour
{
		[HideInInspector]
		public List<string> ids = new List<string>();

		[HideInInspector]
		public List<string> scores = new List<string>();

		[HideInInspector]
		public List<string> names = new List<string>();

		private string webURL = "http://www.game-server.example/api/leaderboard";
	
		new public virtual void Start()
		{
			DontDestroyOnLoad(this.gameObject);
		}

		public virtual IEnumerator GetScores(int limit, List<string> friends, Action _callback)
		{
				// New lists are made rather than cleared, so lists handed out before keep their
				// old contents.
				ids = new List<string> ();
				scores = new List<string> ();
				names = new List<string> ();

				WWWForm form = new WWWForm ();
				form.AddField ("limit", limit);
				if(friends != null)
				{
					foreach (string friend in friends) {
						// The same field name is added once per friend, sending the ids as an
						// array.
						form.AddField ("fbid[]", friend);
					}	
				}
				WWW w = new WWW (webURL + "/getscore", form);
				yield return w;
				if (w.error != null) {
						Debug.Log ("error: " + w.error);
				} else {
						IDictionary result = Json.Deserialize (w.text) as IDictionary;
						IList rows = result ["data"] as IList;

						foreach (IDictionary row in rows) {
								ids.Add ((string)row ["fbid"]);
								names.Add ((string)row ["name"]);
								scores.Add ((string)row ["score"]);
						}
					
					if(friends != null)
					{
						FacebookUtil facebookUtil = (FacebookUtil)GameObject.Find("FacebookListener").GetComponent(typeof(FacebookUtil));
						DataManager dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
						// The player's own result is the total of the day scores, as GameManager submits it.
						int myScore = 0;
						foreach (Level level in dataManager.levelProfile.levelList) myScore += level.Score;
						ids.Add ("0"+facebookUtil.meId);
						names.Add (facebookUtil.meName);
						scores.Add (myScore.ToString());
					}
				}
				// Reached on success and on error alike.
				_callback();
		}

		public virtual IEnumerator SubmitScore (string fbid, string name, int score)
		{				
				WWWForm form = new WWWForm ();
				form.AddField ("fbid", fbid);
				form.AddField ("name", name);
				form.AddField ("score", score.ToString ());
				WWW w = new WWW (webURL + "/submitscore", form);
				yield return w;
				if (w.error != null) {
						Debug.Log ("error: " + w.error);
				}
		}
}
