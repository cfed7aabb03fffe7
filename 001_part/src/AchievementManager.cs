using UnityEngine;

/// <summary>
/// Remembers unlocked achievements in PlayerPrefs; a newly unlocked one is posted to Facebook.
/// </summary>
[System.Serializable]
public class AchievementManager : MonoBehaviour
{
	public virtual void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	public virtual bool isAchievementUnlock(string id)
	{
		return PlayerPrefs.GetInt("Achievement_" + id) == 1;
	}

	/// <summary>A report of 100 percent unlocks the achievement, once.</summary>
	public virtual void ReportAchievement(string id, float percent)
	{
		if (percent < 100 || isAchievementUnlock(id)) return;
		PlayerPrefs.SetInt("Achievement_" + id, 1);
		FacebookUtil facebookUtil = (FacebookUtil)GameObject.Find("FacebookListener").GetComponent(typeof(FacebookUtil));
		facebookUtil.PostAchievement(id);
	}
}
