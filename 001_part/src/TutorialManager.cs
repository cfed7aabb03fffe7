using UnityEngine;

/// <summary>
/// The menu and shop tutorials. A screen sets mode once its curtain is open; the tutorial of that
/// screen then shows if the profile has not done it, one step per tap on its next button. The shop
/// tutorial's steps are ShopManager.Tutorial's. At the end, or on a confirmed skip, the profile
/// records it as done. isShowTutorial is true only while a tutorial shows, and Back is ignored then.
/// </summary>
[System.Serializable]
public class TutorialManager : MonoBehaviour
{
	private static TutorialMode currentMode;
	private static TutorialManager current;
	public static bool isShowTutorial;

	public TutorialMode screen;
	public GameObject tutorialPanel;
	public UILabel tutorialLabel;
	public GameObject askPanel;
	public int menuSteps = 3;

	private string[] shopSteps = new string[] { "SelectSpecial", "SelectItem", "SelectCerrency", "BuyItem" };
	private int step = -1;
	private DataManager dataManager;

	public static TutorialMode mode
	{
		get { return currentMode; }
		set
		{
			currentMode = value;
			if (current != null && current.screen == value) current.Begin();
		}
	}

	public virtual void Awake()
	{
		current = this;
		isShowTutorial = false;
	}

	public virtual void Begin()
	{
		dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
		if (step >= 0 || IsDone()) return;
		step = 0;
		isShowTutorial = true;
		tutorialPanel.SetActiveRecursively(true);
		askPanel.SetActiveRecursively(false);
		ShowStep();
	}

	public virtual bool IsDone()
	{
		Profile profile = dataManager.player.profile[0];
		return (screen == TutorialMode.Shop ? profile.TutorialShop : profile.TutorialMenu) == 1;
	}

	public virtual void ShowStep()
	{
		tutorialLabel.text = TextManager.GetText("Tutorial" + screen + (step + 1));
	}

	public virtual void ClickButton(GameObject button)
	{
		if (button.name == "ButtonNextTutorial")
		{
			if (screen == TutorialMode.Shop)
			{
				ShopManager shopManager = (ShopManager)GameObject.Find("ShopManager").GetComponent(typeof(ShopManager));
				shopManager.Tutorial(shopSteps[step]);
			}
			step++;
			if (step < (screen == TutorialMode.Shop ? shopSteps.Length : menuSteps)) ShowStep();
			else Finish();
		}
		if (button.name == "ButtonSkipTutorial") askPanel.SetActiveRecursively(true);
		if (button.name == "ButtonNoSkip") askPanel.SetActiveRecursively(false);
		if (button.name == "ButtonYesSkip") Finish();
	}

	public virtual void Finish()
	{
		if (screen == TutorialMode.Shop) dataManager.player.profile[0].TutorialShop = 1;
		else dataManager.player.profile[0].TutorialMenu = 1;
		dataManager.SaveData();
		isShowTutorial = false;
		tutorialPanel.SetActiveRecursively(false);
		askPanel.SetActiveRecursively(false);
	}
}
