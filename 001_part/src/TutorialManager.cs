using UnityEngine;

/// <summary>
/// The menu and shop tutorials. The screens set mode when they open; isShowTutorial is true only
/// while a tutorial shows, and Back is ignored then.
/// </summary>
[System.Serializable]
public class TutorialManager : MonoBehaviour
{
	public static TutorialMode mode;
	public static bool isShowTutorial;
}
