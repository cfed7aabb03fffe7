/*
 * Runs the level-select menu. Start pulls the shared profiles from the DataManager on the
 * "DatabaseListener" object, unlocks level buttons, sums stars, recomputes the player's level
 * bonuses and restores the saved page offset. Update refreshes the currency labels, toggles the
 * arrow buttons and, once a page change has begun, eases panelLevel toward x = -1000 × page.
 * Picking a level fills the detail panel and stores "SelectedLevel"; PlayGame closes the curtains,
 * saves "Page" and loads the matching scene. canBack is shared by the curtain animation, the
 * detail panel and the Escape handler, and panels are hidden at y 10000 and shown at y 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MenuManager : MonoBehaviour
{
    public UILabel moneyLabel;
    public UILabel heartLabel;
    public UILabel jewelLabel;
    public GameObject panelLevelDetail;
    public GameObject panelLevel;
    public GameObject panelPopUpUnlock;
    public GameObject buttonLeft;
    public GameObject buttonRight;
    public UILabel[] levelDetailName;
    public UILabel unlockDetail;
    public GameObject leftCurtain;
    public GameObject rightCurtain;
    public GameObject loadingImg;
    public GameObject screenFilter;
    public GameObject[] cheerPopUpMenu;
    public GameObject buttonPlay;
    public UILabel dialogText;
    public GameObject dialogPanel;
    public GameObject dialogButton;
    public UILabel scoreDetail;
    public UISprite[] bookDetail;
    public GameObject lockStage;
    public UILabel askLabel;
    public UILabel firstMeetLabel;
    public GameObject firstMeetUI;
    public UILabel moreWeek;
	
    /// <summary>
    /// Stays false until the first ChangePage, so Update does not fight the position Start set from
    /// the saved page.
    /// </summary>
    private bool movePage = false;
    /// <summary>
    /// Index of the visible page; Update's arrow logic keeps it within 0 to 6, and PlayGame writes
    /// it to "Page" for the next visit.
    /// </summary>
    private int page = 0;
    /// <summary>
    /// Level number from 1 to 35 chosen in SelectedLevel; it stays 0 until a level is picked.
    /// </summary>
    private int levelIndex = 0;
    /// <summary>
    /// Cleared while a curtain moves or the detail panel is open, which makes Escape do nothing.
    /// </summary>
    private bool canBack = true;
    private DataManager dataManager; 
    private LevelProfile levelProfile;
    private LevelConfig levelConfig;
    private ShopProfile shopProfile;
    private LevelNameConfig levelNameConfig;
    private PlayerProfile player;
	
    public AudioListener listener;
    public AudioSource sfx;
    public AudioClip loadingSound;
    
    /// <summary>
    /// lockImg and levelSelection are parallel arrays indexed by level number minus one.
    /// </summary>
    public GameObject[] lockImg;
    public Collider[] levelSelection;
    public UITexture stageImage;
    /// <summary>
    /// Indexed by levelIndex - 1, one texture per level.
    /// </summary>
    public Texture[] stageImageTex;
	
    /// <summary>
    /// Sum of Star over every entry in levelProfile, locked or not, compared against
    /// needStar[page].
    /// </summary>
    private int totalStar = 0;
    /// <summary>
    /// Star thresholds per week copied from levelNameConfig.weeks and indexed by page.
    /// </summary>
    private int[] needStar;
	
	
	
public virtual void Start ()
{
    // Every profile field below comes from this component, so it must be resolved before anything
    // else runs.
    dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
    shopProfile = dataManager.shopProfile;
    levelProfile = dataManager.levelProfile;
    levelConfig = dataManager.levelConfig;
    levelNameConfig = dataManager.levelNameConfig;
    player = dataManager.player;
    // StartScene runs synchronously up to its first yield, which starts the curtains opening, and
    // then Start continues in the same frame.
    StartCoroutine(StartScene());
    AdManager.OnEnterMenu();

    // AudioListener.volume is global, so this mutes or unmutes all audio in the scene.
    if (SoundManager.soundOn)
    {
        AudioListener.volume = 1f;
    }
    else
    {
        AudioListener.volume = 0f;
    }

    //-------------------------------------- create & add needStar
    
    needStar = new int[levelNameConfig.weeks.Count];
    // CheckShowUnlockPopUp reads needStar for pages 1 to 5, so weeks needs at least six entries.
    for (int i = 0; i < levelNameConfig.weeks.Count; i++)
    {
    	needStar[i] = levelNameConfig.weeks[i].Unlock;
    }
	
    //-------------------------------------- add totalStar
    foreach (Level level in levelProfile.levelList)
    {
        // Level names are numeric strings, so "3" maps to slot 2; a non-numeric name makes Convert
        // throw.
        int index = System.Convert.ToInt32(level.Name) - 1;
        // Levels beyond the lock arrays still add their stars below.
        if (index < lockImg.Length)
        {
            // Unlock is a string and must equal "true" exactly.
            if (level.Unlock == "true")
            {
                // Only unlocks are applied here; locked levels keep the state they have in the
                // scene.
                lockImg[index].active = false;
                levelSelection[index].enabled = true;
            }
        }
		
        totalStar += level.Star;
    }
    LevelUp();

    //-------------------------------------- Setup Page
    page = PlayerPrefs.GetInt("Page");
    // Each case sets x = -1000 × page, the same target Update eases toward; any other page value
    // leaves the panel where it is.
    switch (page)
    {
    case 0:
        var localPositionTemp = this.panelLevel.transform.localPosition;
        localPositionTemp.x = 0f;
        this.panelLevel.transform.localPosition = localPositionTemp;
        break;
			
    case 1:
        var localPositionTemp1 = this.panelLevel.transform.localPosition;
        localPositionTemp1.x = -1000f;
        this.panelLevel.transform.localPosition = localPositionTemp1;
        break;
			
    case 2:
        var localPositionTemp2 = this.panelLevel.transform.localPosition;
        localPositionTemp2.x = -2000f;
        this.panelLevel.transform.localPosition = localPositionTemp2;
        break;
    case 3:
        var localPositionTemp3 = this.panelLevel.transform.localPosition;
        localPositionTemp3.x = -3000f;
        this.panelLevel.transform.localPosition = localPositionTemp3;
        break;
    case 4:
        var localPositionTemp4 = this.panelLevel.transform.localPosition;
        localPositionTemp4.x = -4000f;
        this.panelLevel.transform.localPosition = localPositionTemp4;
        break;
    case 5:
        var localPositionTemp5 = this.panelLevel.transform.localPosition;
        localPositionTemp5.x = -5000f;
        this.panelLevel.transform.localPosition = localPositionTemp5;
        break;
    case 6:
        var localPositionTemp6 = this.panelLevel.transform.localPosition;
        localPositionTemp6.x = -6000f;
        this.panelLevel.transform.localPosition = localPositionTemp6;
        break;
    }
    
    CheckShowUnlockPopUp();

	moreWeek.text = TextManager.GetText("ComingSoon");
	
	askLabel.text = TextManager.GetText("ExitTutorial");
}
	
	
public virtual void CheckShowUnlockPopUp ()
{
    string unlockText2 = null;
    // Only pages 1 to 5 can show the popup; any other page returns before needStar is read.
    switch (page)
    {
    case 1:
        break;
    case 2:
        break;
    case 3:
        break;
    case 4:
        break;
    case 5:
        break;
    default:
        return;
    }
    // With needStar[2] = 20 and totalStar = 14, t is 6, "[StarLeft]" becomes "6" and the popup
    // moves to y 0. When enough stars are held, the popup is not touched and stays wherever it
    // already is.
    if (totalStar < needStar[page])
    {
        unlockText2 = TextManager.GetText("UnlockDetail");
        int t = needStar[page] - totalStar;
        unlockText2 = unlockText2.Replace("[StarLeft]", t.ToString());
        unlockDetail.text = unlockText2;
        var localPositionTemp = this.panelPopUpUnlock.transform.localPosition;
        localPositionTemp.y = 0f;
        this.panelPopUpUnlock.transform.localPosition = localPositionTemp;
    }
}


public virtual IEnumerator StartScene ()
{
    // Popups wait until the curtains have finished opening.
    yield return StartCoroutine(MoveCurtain(1));
    TutorialManager.mode = TutorialMode.Menu;
    // A value of -1 switches a counter off; otherwise each menu entry adds one.
    if (player.profile[0].ShowRateThis != -1)
    {
        player.profile[0].ShowRateThis = player.profile[0].ShowRateThis + 1;
    }
    if (player.profile[0].ShowCheerLogin != -1)
    {
    	player.profile[0].ShowCheerLogin = player.profile[0].ShowCheerLogin + 1;
    }
    // Only one popup shows per visit, in this order: the rate popup exactly on the fifth count,
    // then the one-shot cheer popup, then the login prompt from the third count on when "LogInFB"
    // is not 1. All three require TutorialMenu == 1.
    if (player.profile[0].ShowRateThis == 5 && player.profile[0].TutorialMenu == 1)
    {
        cheerPopUpMenu[3].SetActiveRecursively(true);
    }
    else if (player.profile[0].ShowCheerPopUp == 1 && player.profile[0].TutorialMenu == 1)
    {
        cheerPopUpMenu[0].SetActiveRecursively(true);
        // Cleared and saved at once so this popup never shows again.
        player.profile[0].ShowCheerPopUp = 0;
        dataManager.SaveData();
    }
    else if (PlayerPrefs.GetInt("LogInFB") != 1 && player.profile[0].TutorialMenu == 1 && player.profile[0].ShowCheerLogin >= 3)
    {
        cheerPopUpMenu[1].SetActiveRecursively(true);
    }
    }
	
	
public virtual void Update ()
{
    moneyLabel.text = shopProfile.myMoney.ToString();
    heartLabel.text = shopProfile.myHappy.ToString();
    jewelLabel.text = shopProfile.myJewel.ToString();
    // Page 0 hides the left arrow and page 6 or above hides the right one, so arrow clicks alone
    // cannot move past either end.
    if (page <= 0)
    {
        buttonLeft.SetActiveRecursively(false);
        buttonRight.SetActiveRecursively(true);
    }
    else if (page >= 6)
    {
        buttonLeft.SetActiveRecursively(true);
        buttonRight.SetActiveRecursively(false);
    }
    else
    {
        buttonLeft.SetActiveRecursively(true);
        buttonRight.SetActiveRecursively(true);
    }
    if (movePage)
    {
        // Lerp with t = deltaTime × 8 covers a share of the remaining distance each frame, about
        // 13% at 60 fps, so the slide eases out and approaches the target without a fixed end.
        float x = Mathf.Lerp(panelLevel.transform.localPosition.x, -1000f * page, Time.deltaTime * 8f);
        var localPositionTemp = this.panelLevel.transform.localPosition;
        localPositionTemp.x = x;
        this.panelLevel.transform.localPosition = localPositionTemp;
    }
    // Escape is ignored during curtain moves, while the detail panel or a tutorial is showing, and
    // while either of the first two cheer popups is active.
    if (Input.GetKeyUp(KeyCode.Escape) && canBack && !TutorialManager.isShowTutorial && !cheerPopUpMenu[0].active && !cheerPopUpMenu[1].active)
    {
        StartCoroutine(LoadScene("1_Title"));
    }
    }

	
public virtual void ChangePage (GameObject button)
{
    // Buttons are matched by reference to the arrow objects; any other object changes nothing.
    if (button == buttonLeft)
    {
        movePage = true;
        page -= 1;
        CheckShowUnlockPopUp();
    }
    if (button == buttonRight)
    {
        movePage = true;
        page += 1;
        CheckShowUnlockPopUp();
    }
}


public virtual void SelectedLevel (GameObject button)
{
    // Names "Level W-L" map to (W - 1) × 5 + L, so "Level 3-2" becomes 12. A name that matches no
    // branch leaves levelIndex at its previous value.
    string levelSelected = button.name;
    if (levelSelected == "Level 1-1")
    {
        this.levelIndex = 1;
    }
    else if (levelSelected == "Level 1-2")
    {
        this.levelIndex = 2;
    }
    else if (levelSelected == "Level 1-3")
    {
        this.levelIndex = 3;
    }
    else if (levelSelected == "Level 1-4")
    {
        this.levelIndex = 4;
    }
    else if (levelSelected == "Level 1-5")
    {
        this.levelIndex = 5;
    }
    else if (levelSelected == "Level 2-1")
    {
        this.levelIndex = 6;
    }
    else if (levelSelected == "Level 2-2")
    {
        this.levelIndex = 7;
    }
    else if (levelSelected == "Level 2-3")
    {
        this.levelIndex = 8;
    }
    else if (levelSelected == "Level 2-4")
    {
        this.levelIndex = 9;
    }
    else if (levelSelected == "Level 2-5")
    {
        this.levelIndex = 10;
    }
    else if (levelSelected == "Level 3-1")
    {
        this.levelIndex = 11;
    }
    else if (levelSelected == "Level 3-2")
    {
        this.levelIndex = 12;
    }
    else if (levelSelected == "Level 3-3")
    {
        this.levelIndex = 13;
    }
    else if (levelSelected == "Level 3-4")
    {
        this.levelIndex = 14;
    }
    else if (levelSelected == "Level 3-5")
    {
        this.levelIndex = 15;
    }
    else if (levelSelected == "Level 4-1")
    {
        this.levelIndex = 16;
    }
    else if (levelSelected == "Level 4-2")
    {
        this.levelIndex = 17;
    }
    else if (levelSelected == "Level 4-3")
    {
        this.levelIndex = 18;
    }
    else if (levelSelected == "Level 4-4")
    {
        this.levelIndex = 19;
    }
    else if (levelSelected == "Level 4-5")
    {
        this.levelIndex = 20;
    }
    else if (levelSelected == "Level 5-1")
    {
        this.levelIndex = 21;
    }
    else if (levelSelected == "Level 5-2")
    {
        this.levelIndex = 22;
    }
    else if (levelSelected == "Level 5-3")
    {
        this.levelIndex = 23;
    }
    else if (levelSelected == "Level 5-4")
    {
        this.levelIndex = 24;
    }
    else if (levelSelected == "Level 5-5")
    {
        this.levelIndex = 25;
    }
    else if (levelSelected == "Level 6-1")
    {
        this.levelIndex = 26;
    }
    else if (levelSelected == "Level 6-2")
    {
        this.levelIndex = 27;
    }
    else if (levelSelected == "Level 6-3")
    {
        this.levelIndex = 28;
    }
    else if (levelSelected == "Level 6-4")
    {
        this.levelIndex = 29;
    }
    else if (levelSelected == "Level 6-5")
    {
        this.levelIndex = 30;
    }
    else if (levelSelected == "Level 7-1")
    {
        this.levelIndex = 31;
    }
    else if (levelSelected == "Level 7-2")
    {
        this.levelIndex = 32;
    }
    else if (levelSelected == "Level 7-3")
    {
        this.levelIndex = 33;
    }
    else if (levelSelected == "Level 7-4")
    {
        this.levelIndex = 34;
    }
    else if (levelSelected == "Level 7-5")
    {
        this.levelIndex = 35;
    }
    // A new material is built on each selection to show the stage picture.
    Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
    mat.mainTexture = this.stageImageTex[this.levelIndex - 1];
    this.stageImage.material = mat;
    string firstMeetNPC = GetFirstMeetNPC(this.levelIndex);
    // The config uses "None" for levels with no first meeting; any other value serves as both the
    // sprite name and the suffix of the text key "FirstMeet" + value.
    if (firstMeetNPC != "None")
    {
        UISprite firstMeetSprite = (UISprite)firstMeetUI.GetComponent(typeof(UISprite));
        firstMeetSprite.spriteName = firstMeetNPC;
        firstMeetSprite.MakePixelPerfect();
        firstMeetUI.active = true;
        firstMeetLabel.text = TextManager.GetText("FirstMeet" + firstMeetNPC);
    }
    else
    {
        firstMeetUI.active = false;
        firstMeetLabel.text = string.Empty;
    }
    // The inverse of the name mapping: levelIndex 12 gives (11 / 5) + 1 = 3 and (11 % 5) + 1 = 2.
    levelDetailName[0].text = ((this.levelIndex - 1) / 5 + 1) + string.Empty;
    levelDetailName[1].text = ((this.levelIndex - 1) % 5 + 1) + string.Empty;
    // IsLevelUnlock also fills the score, the book sprites and the lock overlay, so it has to run
    // before the panel is shown.
    if (IsLevelUnlock())
    {
        buttonPlay.SetActiveRecursively(true);
    }
    else
    {
        buttonPlay.SetActiveRecursively(false);
    }
    // Written even for a locked level; only the Play button's visibility differs.
    PlayerPrefs.SetInt("SelectedLevel", this.levelIndex);
    ShowDetail();
}


public virtual void ClickButton (GameObject button)
{
    string clicked = button.name;
    // Dispatch goes by object name, so scene objects must keep these exact names.
    if (clicked == "ButtonClose")
    {
        HideDetail();
    }
    else if (clicked == "ButtonBack")
    {
        StartCoroutine(LoadScene("1_Title"));
    }
    else if (clicked == "ButtonShop")
    {
        StartCoroutine(LoadScene("Shop"));
    }
    else if (clicked == "ButtonSocial")
    {
        StartCoroutine(LoadScene("Leaderboard"));
    }
    else if (clicked == "ButtonClosePopUpUnlock")
    {
            // The popup is hidden by moving it off-screen, the reverse of the y 0 set in
            // CheckShowUnlockPopUp.
            int t = 10000;
            var localPositionTemp = this.panelPopUpUnlock.transform.localPosition;
            localPositionTemp.y = t;
            this.panelPopUpUnlock.transform.localPosition = localPositionTemp;
    }
    // A separate check rather than another else-if, so it runs whatever the button's name.
    if (button == dialogButton)
    {
        dialogPanel.SetActiveRecursively(false);
    }
}


public virtual IEnumerator PlayGame ()
{
    // The curtains close fully before the page is saved and the scene changes; Start reads "Page"
    // back on return.
    yield return StartCoroutine(MoveCurtain(0));
    PlayerPrefs.SetInt("Page", page);
    // Calls the parameterless overload, which picks the scene from levelIndex.
    LoadScene();
}


public virtual void LoadScene ()
{
    // Levels 1-5 load "Level1", 6-9 "Level2", 10-11 "Level3" and 12-35 "Level4"; only 26-35 set
    // gameTimeScale to 2. A levelIndex outside 1 to 35 loads nothing but still calls OnExitMenu.
    if (this.levelIndex >= 1 && this.levelIndex <= 5)
    {
        GameManager.gameTimeScale = 1;
        Application.LoadLevel("Level1");
    }
    if (this.levelIndex >= 6 && this.levelIndex <= 9)
    {
        GameManager.gameTimeScale = 1;
        Application.LoadLevel("Level2");
    }
    if (this.levelIndex >= 10 && this.levelIndex <= 11)
    {
        GameManager.gameTimeScale = 1;
        Application.LoadLevel("Level3");
    }
    if (this.levelIndex >= 12 && this.levelIndex <= 15)
    {
        GameManager.gameTimeScale = 1;
        Application.LoadLevel("Level4");
    }
    if (this.levelIndex >= 16 && this.levelIndex <= 20)
    {
        GameManager.gameTimeScale = 1;
        Application.LoadLevel("Level4");
    }
    if (this.levelIndex >= 21 && this.levelIndex <= 25)
    {
        GameManager.gameTimeScale = 1;
        Application.LoadLevel("Level4");
    }
    if (this.levelIndex >= 26 && this.levelIndex <= 35)
    {
        GameManager.gameTimeScale = 2;
        Application.LoadLevel("Level4");
    }
    AdManager.OnExitMenu();
}


/// <summary>
/// Used for back, shop, social and Escape; the curtains close before the named scene loads.
/// </summary>
public virtual IEnumerator LoadScene ( string scene )
{
    yield return StartCoroutine(MoveCurtain(0));

    Application.LoadLevel(scene);
}


public virtual void ShowDetail ()
{
	// y 0 brings the detail panel on screen, and canBack is cleared so Escape cannot leave the
	// menu while it is open.
	int t = 0;
	var localPositionTemp = this.panelLevelDetail.transform.localPosition;
	localPositionTemp.y = t;
	this.panelLevelDetail.transform.localPosition = localPositionTemp;
    this.canBack = false;
}


public virtual void HideDetail ()
{
	// y 10000 moves the panel off-screen instead of deactivating it, and Escape works again.
	int t = 10000;
	var localPositionTemp = this.panelLevelDetail.transform.localPosition;
	localPositionTemp.y = t;
	this.panelLevelDetail.transform.localPosition = localPositionTemp;
    this.canBack = true;
}


/// <summary>
/// slideIn 0 closes the curtains; any other value opens them.
/// </summary>
public virtual IEnumerator MoveCurtain ( int slideIn  )
{
    if (slideIn == 0)
    {
        // Closing takes two seconds in all: a one-second tween, the loading sound, half a second,
        // the loading image, and another half second. canBack stays false afterwards because a
        // scene load follows.
        canBack = false;
        screenFilter.SetActiveRecursively( true );
        TweenPosition.Begin(leftCurtain,  1f , new Vector3(1.3f, 0, 0));
        TweenPosition.Begin(rightCurtain, 1f , new Vector3(-1.3f, 0, 0));
        yield return new WaitForSeconds(1f);
        SoundManager.PlaySound( sfx, loadingSound, false );
        yield return new WaitForSeconds(0.5f);
        loadingImg.SetActiveRecursively( true );
        yield return new WaitForSeconds(0.5f);
    }
    else
    {
        canBack = false;
        // Opening tweens the curtains outward over one second, waits 1.5 seconds, then removes the
        // screen filter and restores canBack.
        TweenPosition.Begin(leftCurtain, 1f , new Vector3(5, 0, 0));
        TweenPosition.Begin(rightCurtain, 1f , new Vector3(-5, 0, 0));
        yield return new WaitForSeconds(1.5f);
        screenFilter.SetActiveRecursively( false );
        canBack = true;
    }
}


public virtual bool IsLevelUnlock ()
{
    // A linear search by numeric name; a locked level and one missing from the list both show
    // score 0, silver books and the lock overlay.
    foreach (Level level in levelProfile.levelList)
    {
        if (System.Convert.ToInt32(level.Name) == levelIndex && level.Unlock == "true")
        {
            this.scoreDetail.text = level.Score.ToString();
            SetBookDetail(level.Star);
            this.lockStage.active = false;
            return true;
        }
    }
    this.scoreDetail.text = "0";
    SetBookDetail(0);
    this.lockStage.active = true;
    return false;
}


public virtual void SetBookDetail ( int num  )
{
    // num is the count of gold books from 0 to 3; any other value leaves the sprites unchanged.
    if (num == 0)
    {
        bookDetail[0].spriteName = "BookSilver";
        bookDetail[1].spriteName = "BookSilver";
        bookDetail[2].spriteName = "BookSilver";
    }
    if (num == 1)
    {
        bookDetail[0].spriteName = "BookGold";
        bookDetail[1].spriteName = "BookSilver";
        bookDetail[2].spriteName = "BookSilver";
    }
    if (num == 2)
    {
        bookDetail[0].spriteName = "BookGold";
        bookDetail[1].spriteName = "BookGold";
        bookDetail[2].spriteName = "BookSilver";
    }
    if (num == 3)
    {
        bookDetail[0].spriteName = "BookGold";
        bookDetail[1].spriteName = "BookGold";
        bookDetail[2].spriteName = "BookGold";
    }
}


public virtual string GetFirstMeetNPC ( int index  )
{
    foreach (LevelName level in levelNameConfig.levelName)
    {
        // Ids are stored as strings, so index 7 is compared with "7"; null is returned when no
        // entry matches.
        if (level.id == index + string.Empty)
        {
            return level.FirstMeet;
        }
    }
    return null;
}


/// <summary>
/// Walks levelConfig.levels from entry 1, raising the player level to each entry whose exp myHappy
/// has reached and adding its bonus to the matching ability. It stops at the first unmet entry and
/// stores that entry's exp in "LevelEXP". With exps 10, 30, 60 at entries 1 to 3 and myHappy 35,
/// entries 1 and 2 pass, Level becomes entry 2's id, and "LevelEXP" is 60.
/// </summary>
public virtual void LevelUp ()
{
    int addSolve = 0;
    int addServe = 0;
    int addSpeed = 0;
    int addMoney = 0;
    int levelLength = this.levelConfig.levels.Count;
    for (int i = 1; i < levelLength; i++)
    {
        if (shopProfile.myHappy >= levelConfig.levels[i].exp)
        {
            player.profile[0].Level = levelConfig.levels[i].id;
            // An ability string outside these four still raises the level but adds no bonus.
            if (levelConfig.levels[i].ability == "Speed")
            {
                addSpeed += levelConfig.levels[i].addition;
            }
            else if (levelConfig.levels[i].ability == "Serve")
            {
                addServe += levelConfig.levels[i].addition;
            }
            else if (levelConfig.levels[i].ability == "Solve")
            {
                addSolve += levelConfig.levels[i].addition;
            }
            else if (levelConfig.levels[i].ability == "Money")
            {
                addMoney += levelConfig.levels[i].addition;
            }
            // Once an entry passes whose id equals the list count, its own exp is stored and the
            // walk ends.
            if (levelConfig.levels[i].id == levelLength)
            {
                PlayerPrefs.SetInt("LevelEXP", levelConfig.levels[i].exp);
                break;
            }
        }
        else
        {
            PlayerPrefs.SetInt("LevelEXP", levelConfig.levels[i].exp);
            break;
        }
    }
    // The totals replace the stored bonuses rather than adding to them, so each Start recomputes
    // them from scratch.
    dataManager.player.profile[0].LevelSpeed = addSpeed;
    dataManager.player.profile[0].LevelServe = addServe;
    dataManager.player.profile[0].LevelSolve = addSolve;
    dataManager.player.profile[0].LevelMoney = addMoney;
    dataManager.SaveData();
}
    public virtual void Main()
    {
    }
}
