/*
 * Drives one level's in-game interface and its end-of-day result screen, reading and writing the
 * shared GameManager state on every frame. Update turns the clock hand and runs any dialog, which
 * pauses play. It also sizes the happiness and money bars and the thermometer. Once time is up, it
 * sets up the result panel a single time and then animates the score and the stars. Buttons reach
 * UseSkill, PauseGame, ResumeGame, ClickConfirm and ClickButton, and the result screen runs
 * ShowStar, then the share panel, then ShowMood, then LoadScene. Time.timeScale acts as the shared
 * switch: 0 while paused or in dialog, GameManager.gameTimeScale in play, and 1 on the result
 * screen.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class GuiGameControl : MonoBehaviour
{
	public Transform stageTime;

	/// <summary>
	/// Two labels: index 0 shows GetLevel and index 1 shows GetSubLevel, both rewritten on every
	/// frame.
	/// </summary>
	public UILabel[] stageLevel;

	public Transform happySprite;

	public Transform moneySprite;

	private UISprite happyUI;

	private UISprite moneyUI;

	public Transform arrowDialog;

	public GameObject blackFadeScreen;

	public GameObject resultPanel;

	public Transform resultTile;

	public GameObject resultStar;

	public GameObject resultTida;

	public UILabel happyLabel;

	public UILabel moneyLabel;

	public UILabel scoreLabel;

	public GameObject[] star = new GameObject[3];

	public UIPanel starPanel;

	public UITexture characterImg;

	public GameObject moodPanel;

	public GameObject dialogPanel;

	public GameObject[] uiPanel;

	public GameObject pausePanel;

	public UILabel dialogLabel;

	public GameObject pauseButton;

	public GameObject confirmPanel;

	public GameObject sharePanel;

	/// <summary>
	/// Power-up buttons, indexed the same as shopProfile.specialItem; each loop over
	/// specialItem.Count indexes into this array, so it needs at least that many entries.
	/// </summary>
	public GameObject[] skill;

	public UIPanel thermometer;

	[HideInInspector]
	public int countingDialog;

	[HideInInspector]
	public string dialogID;

	public Texture[] tidaPic;

	public Texture[] jillPic;

	public GameObject screenFilter;

	public GameObject leftCurtain;

	public GameObject rightCurtain;

	public float curtainMoveSpeed;

	public GameObject loadingImg;

	private GameManager gameManager;

	private DataManager dataManager;

	private ShopProfile shopProfile;

	private PlayerProfile playerProfile;

	private NpcStageConfig npcStages;

	/// <summary>
	/// Number of lines in the active dialog, parsed once from the "0" text entry when the dialog
	/// starts.
	/// </summary>
	private int dialogCount;

	private bool endGame;

	private bool haveShowResult;

	/// <summary>
	/// Holds "Restart" or "Quit" between the pause-menu button and the confirm panel's Yes, and is
	/// empty after No.
	/// </summary>
	private string confirm = string.Empty;

	/// <summary>
	/// Flags that pick the clip position starPanel eases toward; ShowStar clears one flag before
	/// setting the next, so at most one target is active at a time.
	/// </summary>
	private bool[] showStar = new bool[3];

	public GameObject buttonNextToShare;

	public GameObject buttonNextToMood;

	public GameObject buttonFacebook;

	public GameObject buttonFacebookShare;

	public GameObject buttonTwitter;

	public GameObject buttonTwitterShare;

	/// <summary>
	/// Time.time at which the score count-up began; Update lerps the score over the two seconds
	/// after it.
	/// </summary>
	private float startResult;

	private bool scoreRunning;

	private bool stopRunning;

	private int score;

	/// <summary>
	/// Final score the result screen counts up to, taken from gameManager.totalScore when the
	/// result panel first opens.
	/// </summary>
	private int destinationScore;

	[HideInInspector]
	public bool doorClosing;

	public GameObject[] fullscreenFX;

	public GameObject fxStopTime;

	public GameObject fxCoin;

	public Transform fxPoint;

	public GameObject[] closeSign;

	public UILabel labelTip;

	public GameObject tipTag;

	/// <summary>
	/// One-frame trigger: ShowStar sets it and Update clears it while starting the tip tag's slide
	/// in.
	/// </summary>
	private bool tagComeIn;

	public UILabel askLabel;

	public UILabel shareLabel;

	/// <summary>
	/// Four floating bonus pop-ups: 0 and 1 for half and three-quarter happiness, 2 for full
	/// happiness, 3 for reaching the money target.
	/// </summary>
	public GameObject[] uiBonusMoney = new GameObject[4];

	/// <summary>
	/// Marks which pop-ups have fired, so that each shows once and, while it exists, drifts upward.
	/// </summary>
	private bool[] addBonusMoney = new bool[4];

	public AudioSource sfx;

	public AudioClip showResultSound;

	public AudioClip slideSound;

	public AudioClip loadingSound;

	public AudioClip happySound;

	public AudioClip happySound2;

	public AudioClip failSound;

	public AudioClip closeSound;

	private int _indexCharacter;

	/// <summary>
	/// NPC of the portrait now on screen, used to skip building a new material when the next line
	/// has the same speaker.
	/// </summary>
	private string characterID;

	private int loop;

	public virtual void Start()
	{
		// Both managers are found by scene object name, so the scene needs objects named exactly
		// "GameManager" and "DatabaseListener".
		gameManager = (GameManager)GameObject.Find("GameManager").GetComponent(typeof(GameManager));
		dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
		shopProfile = dataManager.shopProfile;
		playerProfile = dataManager.player;
		happyUI = (UISprite)happySprite.GetComponent(typeof(UISprite));
		moneyUI = (UISprite)moneySprite.GetComponent(typeof(UISprite));
		// The day runs at the speed the menu chose; power-ups not owned can't be pressed.
		Time.timeScale = GameManager.gameTimeScale;
		SetSkillDeactive();
	}

	/// <summary>
	/// Advances the dialog by one line; Update picks up the new index on its next frame.
	/// </summary>
	public virtual void NextDialog()
	{
		countingDialog++;
	}

	public virtual void Update()
	{
		// Game time runs from 0 to 1 across the day and maps to one full clockwise turn, so 0.25
		// puts the hand at -90 degrees.
		float num = Mathf.Lerp(0, -360, gameManager.GetGameTime());
		Vector3 eulerAngles = stageTime.eulerAngles;
		float z;
		eulerAngles.z = z = num;
		Vector3 vector;
		stageTime.eulerAngles = vector = eulerAngles;
		if (dialogPanel.active)
		{
			// Real time is used because Time.timeScale is 0 during dialog and scaled time would
			// stop the arrow; the arrow bobs between y 50 and 55.
			float num2 = 50 + Mathf.PingPong(Time.realtimeSinceStartup * 10, 5);
			Vector3 localPosition = arrowDialog.localPosition;
			float y;
			localPosition.y = y = num2;
			Vector3 vector2;
			arrowDialog.localPosition = vector2 = localPosition;
			// The first frame the panel is active starts the dialog: it pauses play, hides the
			// pause button, reads the line count and blocks all power-ups.
			if (!gameManager.isPause)
			{
				gameManager.isPause = true;
				pauseButton.SetActiveRecursively(false);
				Time.timeScale = 0;
				// The "0" entry of the dialog id holds the number of lines, parsed as an integer.
				dialogCount = UnityBuiltins.parseInt(TextManager.GetText(dialogID + "0"));
				skill[0].collider.enabled = false;
				skill[1].collider.enabled = false;
				skill[2].collider.enabled = false;
			}
			else if (countingDialog < dialogCount)
			{
				// Runs every frame while lines remain, so the portrait and text follow
				// countingDialog as soon as NextDialog changes it.
				SetCharacterPicture(dialogID + string.Empty + (countingDialog + 1));
				// This one dialog id gets a "[money]" placeholder filled with a fifth of the money
				// target, truncated; a target of 500 shows 100.
				if (dialogID == "theif_event")
				{
					string text = TextManager.GetText(dialogID + string.Empty + (countingDialog + 1));
					int num3 = (int)(gameManager.moneyTarget * 0.2f);
					text = text.Replace("[money]", num3.ToString());
					dialogLabel.text = text;
				}
				else dialogLabel.text = TextManager.GetText(dialogID + string.Empty + (countingDialog + 1));
			}
			else
			{
				// All lines shown: play resumes at the level's speed, the panel closes, and only
				// power-ups still owned get their colliders back.
				loop = 0;
				gameManager.isPause = false;
				Time.timeScale = GameManager.gameTimeScale;
				dialogPanel.SetActiveRecursively(false);
				pauseButton.SetActiveRecursively(true);
				int num4;
				for (num4 = 0; num4 < shopProfile.specialItem.Count; num4++)
				{
					if (shopProfile.specialItem[num4].HasItem == 1) skill[num4].collider.enabled = true;
				}
			}
		}
		// Shows the close sign once; after the first frame closeSign[0] is active, so the sound
		// does not repeat.
		if (gameManager.showCloseSign && !closeSign[0].active)
		{
			SoundManager.PlaySound(sfx, closeSound, false);
			closeSign[0].SetActiveRecursively(true);
			closeSign[1].SetActiveRecursively(true);
		}
		if (gameManager.isTimeUp)
		{
			// One-time result setup: time scale 1 lets the WaitForSeconds in ShowStar and later
			// coroutines run at real speed even after a pause.
			if (!haveShowResult)
			{
				Time.timeScale = 1;
				haveShowResult = true;
				blackFadeScreen.active = true;
				TweenPosition tweenPosition = TweenPosition.Begin(resultPanel, 1f, new Vector3(0, 0, 0));
				((UITweener)tweenPosition).method = (UITweener.Method)2;
				labelTip.text = gameManager.addMoney.ToString();
				StartCoroutine_Auto(ShowStar());
				resultStar.animation.Stop();
				resultStar.animation.Play("StarResult");
				destinationScore = gameManager.totalScore;
				AdManager.OnEnterResult();
				SoundManager.PlaySound(sfx, showResultSound, false);
			}
			if (scoreRunning)
			{
				// The lerp aims 100 past the target so that the truncated value actually reaches
				// it; with t = elapsed / 2, the count ends within about two seconds, and then the
				// clamp below sets the exact score.
				if (score < destinationScore) score = (int)Mathf.Lerp(score, destinationScore + 100, (Time.time - startResult) / 2);
				else if (!stopRunning)
				{
					stopRunning = true;
					scoreRunning = false;
					score = destinationScore;
				}
			}
			if (tagComeIn)
			{
				tagComeIn = false;
				TweenPosition tweenPosition2 = TweenPosition.Begin(tipTag, 1f, new Vector3(-100, -190, 0));
				((UITweener)tweenPosition2).method = (UITweener.Method)2;
			}
			uiPanel[0].SetActiveRecursively(false);
			uiPanel[1].SetActiveRecursively(false);
			// The star spins at 60 degrees per second, wrapping at 359; the tile pulses between x
			// 281 and 311 and between y 84 and 92.
			float z2 = (float)Mathf.Repeat(Time.time * 60, 359);
			Vector3 localEulerAngles = resultStar.transform.localEulerAngles;
			float z3;
			localEulerAngles.z = z3 = z2;
			Vector3 vector3;
			resultStar.transform.localEulerAngles = vector3 = localEulerAngles;
			float x = 281 + Mathf.PingPong(Time.time * 30, 30);
			Vector3 localScale = resultTile.localScale;
			float x2;
			localScale.x = x2 = x;
			Vector3 vector4;
			resultTile.localScale = vector4 = localScale;
			float y2 = (float)(84 + Mathf.PingPong(Time.time * 10, 8));
			Vector3 localScale2 = resultTile.localScale;
			float y3;
			localScale2.y = y3 = y2;
			Vector3 vector5;
			resultTile.localScale = vector5 = localScale2;
			happyLabel.text = gameManager.totalHappy.ToString();
			moneyLabel.text = gameManager.totalMoney.ToString();
			scoreLabel.text = score.ToString();
		}
		else
		{
			// The thermometer level is disturbing NPCs minus happy items; -2 to 4 map to clip y
			// -20, -15, -10, 0, 10, 20, 30, and any other value leaves the last clip in place.
			int num5 = gameManager.disturbNPCInScene - gameManager.countItemHappy;
			if (num5 == -2)
			{
				float num6 = (float)-20;
				Vector4 clipRange = thermometer.clipRange;
				float y6;
				clipRange.y = y6 = num6;
				Vector4 vector6;
				thermometer.clipRange = vector6 = clipRange;
			}
			else if (num5 == -1)
			{
				float num7 = (float)-15;
				Vector4 clipRange2 = thermometer.clipRange;
				float y7;
				clipRange2.y = y7 = num7;
				Vector4 vector7;
				thermometer.clipRange = vector7 = clipRange2;
			}
			else if (num5 == 0)
			{
				float num8 = (float)-10;
				Vector4 clipRange3 = thermometer.clipRange;
				float y8;
				clipRange3.y = y8 = num8;
				Vector4 vector8;
				thermometer.clipRange = vector8 = clipRange3;
			}
			else if (num5 == 1)
			{
				float num9 = (float)0;
				Vector4 clipRange4 = thermometer.clipRange;
				float y9;
				clipRange4.y = y9 = num9;
				Vector4 vector9;
				thermometer.clipRange = vector9 = clipRange4;
			}
			else if (num5 == 2)
			{
				float num10 = (float)10;
				Vector4 clipRange5 = thermometer.clipRange;
				float y10;
				clipRange5.y = y10 = num10;
				Vector4 vector10;
				thermometer.clipRange = vector10 = clipRange5;
			}
			else if (num5 == 3)
			{
				float num11 = (float)20;
				Vector4 clipRange6 = thermometer.clipRange;
				float y11;
				clipRange6.y = y11 = num11;
				Vector4 vector11;
				thermometer.clipRange = vector11 = clipRange6;
			}
			else if (num5 == 4)
			{
				float num12 = (float)30;
				Vector4 clipRange7 = thermometer.clipRange;
				float y12;
				clipRange7.y = y12 = num12;
				Vector4 vector12;
				thermometer.clipRange = vector12 = clipRange7;
			}
		}
		stageLevel[0].text = GetLevel().ToString();
		stageLevel[1].text = GetSubLevel().ToString();
		// A negative happiness total is clamped to 0 here, and the bar is shown empty.
		if (gameManager.totalHappy < 0)
		{
			gameManager.totalHappy = 0;
			float num13 = 0;
			Vector3 localScale3 = happySprite.localScale;
			float x3;
			localScale3.x = x3 = num13;
			Vector3 vector13;
			happySprite.localScale = vector13 = localScale3;
			((UIWidget)happyUI).color = new Color(1, 0.5f, 0.5f);
		}
		else if (gameManager.totalHappy < gameManager.happyTarget)
		{
			// The bar fills 260 units in proportion: 30 of 60 gives 0.5, a width of 130 and the
			// color (1, 0.25, 0.25), deepening to pure red at full.
			float num14 = UnityBuiltins.parseFloat(gameManager.totalHappy) / UnityBuiltins.parseFloat(gameManager.happyTarget);
			float num15 = num14 * 260f;
			Vector3 localScale4 = happySprite.localScale;
			float x4;
			localScale4.x = x4 = num15;
			Vector3 vector14;
			happySprite.localScale = vector14 = localScale4;
			((UIWidget)happyUI).color = new Color(1, 0.5f - num14 * 0.5f, 0.5f - num14 * 0.5f);
			// Half and three-quarters of the happiness target each pop up a bonus once; the pop-up
			// is destroyed after three seconds.
			if (!(num14 < 0.5f) && !addBonusMoney[0])
			{
				addBonusMoney[0] = true;
				uiBonusMoney[0].SetActiveRecursively(true);
				UnityEngine.Object.Destroy(uiBonusMoney[0], 3f);
			}
			if (!(num14 < 0.75f) && !addBonusMoney[1])
			{
				addBonusMoney[1] = true;
				uiBonusMoney[1].SetActiveRecursively(true);
				UnityEngine.Object.Destroy(uiBonusMoney[1], 3f);
			}
		}
		else
		{
			float num16 = 260f;
			Vector3 localScale5 = happySprite.localScale;
			float x5;
			localScale5.x = x5 = num16;
			Vector3 vector15;
			happySprite.localScale = vector15 = localScale5;
			((UIWidget)happyUI).color = new Color(1, 0, 0);
			// The null check is needed because Destroy makes a removed pop-up compare equal to
			// null.
			if ((UnityEngine.Object)uiBonusMoney[2] != (UnityEngine.Object)null && !addBonusMoney[2])
			{
				addBonusMoney[2] = true;
				uiBonusMoney[2].SetActiveRecursively(true);
				UnityEngine.Object.Destroy(uiBonusMoney[2], 3f);
			}
		}
		// The money bar also fills 260 units in proportion, with its blue channel fading from 0.5
		// to 0 as the total nears the target.
		if (gameManager.totalMoney >= 0 && gameManager.totalMoney < gameManager.moneyTarget)
		{
			float num17 = UnityBuiltins.parseFloat(gameManager.totalMoney) / UnityBuiltins.parseFloat(gameManager.moneyTarget);
			float num18 = num17 * 260f;
			Vector3 localScale6 = moneySprite.localScale;
			float x6;
			localScale6.x = x6 = num18;
			Vector3 vector16;
			moneySprite.localScale = vector16 = localScale6;
			((UIWidget)moneyUI).color = new Color(1, 0.8f, 0.5f - num17 * 0.5f);
		}
		else if (!((float)gameManager.totalMoney >= 0f))
		{
			gameManager.totalMoney = 0;
			float num19 = 0;
			Vector3 localScale7 = moneySprite.localScale;
			float x7;
			localScale7.x = x7 = num19;
			Vector3 vector17;
			moneySprite.localScale = vector17 = localScale7;
			((UIWidget)moneyUI).color = new Color(1, 0.8f, 0.5f);
		}
		else
		{
			float num20 = 260f;
			Vector3 localScale8 = moneySprite.localScale;
			float x8;
			localScale8.x = x8 = num20;
			Vector3 vector18;
			moneySprite.localScale = vector18 = localScale8;
			((UIWidget)moneyUI).color = new Color(1, 0.8f, 0);
			// The money bonus pop-up is guarded by gameManager.getSpecialBonus rather than by the
			// local flag, so it fires at most once while that flag stays set.
			if (!gameManager.getSpecialBonus && (UnityEngine.Object)uiBonusMoney[3] != (UnityEngine.Object)null)
			{
				addBonusMoney[3] = true;
				uiBonusMoney[3].SetActiveRecursively(true);
				UnityEngine.Object.Destroy(uiBonusMoney[3], 3f);
				gameManager.getSpecialBonus = true;
			}
		}
		// Each fired pop-up drifts up 10 units per second until Destroy removes it, after which
		// the null check stops the motion.
		if ((UnityEngine.Object)uiBonusMoney[0] != (UnityEngine.Object)null && addBonusMoney[0])
		{
			float y13 = uiBonusMoney[0].transform.localPosition.y + Time.deltaTime * 10;
			Vector3 localPosition2 = uiBonusMoney[0].transform.localPosition;
			float y14;
			localPosition2.y = y14 = y13;
			Vector3 vector19;
			uiBonusMoney[0].transform.localPosition = vector19 = localPosition2;
		}
		if ((UnityEngine.Object)uiBonusMoney[1] != (UnityEngine.Object)null && addBonusMoney[1])
		{
			float y15 = uiBonusMoney[1].transform.localPosition.y + Time.deltaTime * 10;
			Vector3 localPosition3 = uiBonusMoney[1].transform.localPosition;
			float y16;
			localPosition3.y = y16 = y15;
			Vector3 vector20;
			uiBonusMoney[1].transform.localPosition = vector20 = localPosition3;
		}
		if ((UnityEngine.Object)uiBonusMoney[2] != (UnityEngine.Object)null && addBonusMoney[2])
		{
			float y17 = uiBonusMoney[2].transform.localPosition.y + Time.deltaTime * 10;
			Vector3 localPosition4 = uiBonusMoney[2].transform.localPosition;
			float y18;
			localPosition4.y = y18 = y17;
			Vector3 vector21;
			uiBonusMoney[2].transform.localPosition = vector21 = localPosition4;
		}
		if ((UnityEngine.Object)uiBonusMoney[3] != (UnityEngine.Object)null && addBonusMoney[3])
		{
			float y19 = uiBonusMoney[3].transform.localPosition.y + Time.deltaTime * 10;
			Vector3 localPosition5 = uiBonusMoney[3].transform.localPosition;
			float y20;
			localPosition5.y = y20 = y19;
			Vector3 vector22;
			uiBonusMoney[3].transform.localPosition = vector22 = localPosition5;
		}
		if (showStar[0])
		{
			// Each frame moves the clip edge a fraction of the way to its target (5 × deltaTime),
			// so the stars slide into view and settle.
			float num21 = Mathf.Lerp(starPanel.clipRange.x, (float)-240, Time.deltaTime * 5);
			Vector4 clipRange8 = starPanel.clipRange;
			float x9;
			clipRange8.x = x9 = num21;
			Vector4 vector23;
			starPanel.clipRange = vector23 = clipRange8;
		}
		if (showStar[1])
		{
			float num22 = Mathf.Lerp(starPanel.clipRange.x, (float)-120, Time.deltaTime * 5);
			Vector4 clipRange9 = starPanel.clipRange;
			float x10;
			clipRange9.x = x10 = num22;
			Vector4 vector24;
			starPanel.clipRange = vector24 = clipRange9;
		}
		if (showStar[2])
		{
			float num23 = Mathf.Lerp(starPanel.clipRange.x, (float)0, Time.deltaTime * 5);
			Vector4 clipRange10 = starPanel.clipRange;
			float x11;
			clipRange10.x = x11 = num23;
			Vector4 vector25;
			starPanel.clipRange = vector25 = clipRange10;
		}
		// The back key opens the pause menu during play but does nothing on the result screen.
		if (Input.GetKeyUp(KeyCode.Escape) && !gameManager.isTimeUp) PauseGame();
	}

	public virtual IEnumerator UseSkill(GameObject button)
	{
		// Power-ups do nothing during a tutorial. Otherwise each one is used once: it is marked
		// active, its owned flag is cleared and saved, its effect is spawned, and a timer clears
		// the active flag.
		if (!gameManager.haveTutorial)
		{
			if ((UnityEngine.Object)button == (UnityEngine.Object)skill[0] && !gameManager.activeSkill[0])
			{
				gameManager.activeSkill[0] = true;
				shopProfile.specialItem[0].HasItem = 0;
				dataManager.SaveData();
				ShowCoinFX();
				Instantiate(fullscreenFX[0], new Vector3(0.5f, 0.5f, 100), Quaternion.identity);
				StartCoroutine_Auto(TimeUpSkill1());
				SetSkillDeactive();
			}
			if ((UnityEngine.Object)button == (UnityEngine.Object)skill[1] && !gameManager.activeSkill[1])
			{
				gameManager.activeSkill[1] = true;
				shopProfile.specialItem[1].HasItem = 0;
				dataManager.SaveData();
				Instantiate(fullscreenFX[1], new Vector3(0.5f, 0.5f, 100), Quaternion.identity);
				StartCoroutine_Auto(TimeUpSkill2());
				// The heart power-up waits 0.2 seconds before setting haveUseItemHeart and greying
				// the buttons.
				yield return new WaitForSeconds(0.2f);
				gameManager.haveUseItemHeart = true;
				SetSkillDeactive();
			}
			if ((UnityEngine.Object)button == (UnityEngine.Object)skill[2] && !gameManager.activeSkill[2])
			{
				gameManager.activeSkill[2] = true;
				shopProfile.specialItem[2].HasItem = 0;
				dataManager.SaveData();
				Instantiate(fullscreenFX[2], new Vector3(0.5f, 0.5f, 100), Quaternion.identity);
				fxStopTime.active = true;
				StartCoroutine_Auto(TimeUpSkill3());
				SetSkillDeactive();
			}
		}
	}

	public virtual void ShowCoinFX()
	{
		// The coin effect spawns at fxPoint, turned -90 degrees about x.
		Instantiate(fxCoin, fxPoint.position, Quaternion.Euler(-90, 0, 0));
	}

	public virtual IEnumerator TimeUpSkill1()
	{
		// WaitForSeconds uses scaled time, so these durations (30, 10 and 30 seconds) do not run
		// down while Time.timeScale is 0.
		yield return new WaitForSeconds(30);
		gameManager.activeSkill[0] = false;
	}

	public virtual IEnumerator TimeUpSkill2()
	{
		yield return new WaitForSeconds(10);
		gameManager.activeSkill[1] = false;
	}

	public virtual IEnumerator TimeUpSkill3()
	{
		yield return new WaitForSeconds(30);
		gameManager.activeSkill[2] = false;
	}

	/// <summary>
	/// Each power-up no longer owned loses its collider and switches every button state and its
	/// icon to the sprite named index plus 1 and "C", such as "2C" for the second.
	/// </summary>
	public virtual void SetSkillDeactive()
	{
		int num;
		for (num = 0; num < shopProfile.specialItem.Count; num++)
		{
			if (shopProfile.specialItem[num].HasItem == 0)
			{
				skill[num].collider.enabled = false;
				((UIImageButton)skill[num].GetComponent(typeof(UIImageButton))).normalSprite = (num + 1) + "C";
				((UIImageButton)skill[num].GetComponent(typeof(UIImageButton))).hoverSprite = (num + 1) + "C";
				((UIImageButton)skill[num].GetComponent(typeof(UIImageButton))).pressedSprite = (num + 1) + "C";
				((UISprite)skill[num].transform.GetChild(0).GetComponent(typeof(UISprite))).spriteName = (num + 1) + "C";
			}
		}
	}

	/// <summary>
	/// After a fixed six-second wait, the curtains close and the ad hook runs before the named
	/// scene loads.
	/// </summary>
	public virtual IEnumerator LoadScene(string name)
	{
		doorClosing = true;
		yield return new WaitForSeconds(6f);
		yield return StartCoroutine_Auto(MoveCurtain(0));
		AdManager.OnExitGameplay();
		Application.LoadLevel(name);
	}

	public virtual int GetLevel()
	{
		// SelectedLevel counts from 1 in groups of five: 7 gives (6 / 5) + 1 = 2 here and (6 % 5)
		// + 1 = 2 in GetSubLevel, so level 2-2.
		int num = PlayerPrefs.GetInt("SelectedLevel") - 1;
		return num / 5 + 1;
	}

	public virtual int GetSubLevel()
	{
		int num = PlayerPrefs.GetInt("SelectedLevel") - 1;
		return num % 5 + 1;
	}

	public virtual void PauseGame()
	{
		// Pausing freezes scaled time; a second call while already paused does nothing.
		if (!gameManager.isPause)
		{
			AdManager.OnPause();
			gameManager.isPause = true;
			pausePanel.SetActiveRecursively(true);
			Time.timeScale = 0;
		}
	}

	public virtual IEnumerator ResumeGame()
	{
		if (gameManager.isPause)
		{
			AdManager.OnUnpause();
			// isPause stays true for 0.2 seconds after the panel closes, so a PauseGame call in
			// that window does nothing.
			Time.timeScale = GameManager.gameTimeScale;
			pausePanel.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.2f);
			gameManager.isPause = false;
		}
	}

	public virtual void RestartGame()
	{
		// Restart and Quit only open the confirm panel and record the choice; ClickConfirm
		// performs it.
		if (gameManager.isPause)
		{
			confirmPanel.SetActiveRecursively(true);
			confirm = "Restart";
		}
	}

	public virtual void QuitGame()
	{
		if (gameManager.isPause)
		{
			confirmPanel.SetActiveRecursively(true);
			confirm = "Quit";
		}
	}

	public virtual IEnumerator ClickConfirm(GameObject button)
	{
		// The pressed button is told apart by its GameObject name, so the confirm buttons must be
		// named "ButtonNo" and "ButtonYes".
		string text = ((UnityEngine.Object)button).name;
		if (text == "ButtonNo")
		{
			confirmPanel.SetActiveRecursively(false);
			confirm = string.Empty;
		}
		else if (text == "ButtonYes")
		{
			if (!doorClosing)
			{
				if (confirm == "Restart")
				{
					doorClosing = true;
					// Time scale must be above 0 here, because the curtain coroutine's
					// WaitForSeconds would never finish while the game is paused.
					Time.timeScale = GameManager.gameTimeScale;
					yield return StartCoroutine_Auto(MoveCurtain(0));
					gameManager.isPause = false;
					AdManager.OnRestartGameplay();
					Application.LoadLevel(Application.loadedLevel);
				}
				else if (confirm == "Quit")
				{
					doorClosing = true;
					Time.timeScale = 1;
					yield return StartCoroutine_Auto(MoveCurtain(0));
					pausePanel.SetActiveRecursively(false);
					gameManager.isPause = false;
					AdManager.OnExitGameplay();
					Application.LoadLevel("NewMenu");
				}
			}
		}
	}

	/// <summary>
	/// The first dialog entry with a matching id sets the portrait. An unknown NPC gets a material
	/// with no texture. A new material is made only when the portrait's NPC changes, since Update
	/// calls this every frame while a line shows.
	/// </summary>
	public virtual void SetCharacterPicture(string id)
	{
		foreach (Dialog item in dataManager.dialogConfig.dialog)
		{
			if (item.id == id)
			{
				if (characterID == item.NPC) break;
				Material material = new Material(Shader.Find("Unlit/Transparent"));
				characterID = item.NPC;
				Debug.Log(item.NPC);
				switch (item.NPC)
				{
					case "Tida0":
						material.mainTexture = tidaPic[0];
						break;
					case "Tida1":
						material.mainTexture = tidaPic[1];
						break;
					case "Tida2":
						material.mainTexture = tidaPic[2];
						break;
					case "Jill0":
						material.mainTexture = jillPic[0];
						break;
					case "Jill1":
						material.mainTexture = jillPic[1];
						break;
				}
				characterImg.material = material;
				break;
			}
		}
	}

	public virtual IEnumerator ClickButton(GameObject button)
	{
		// The next button on the mood panel is hidden during the one-second slide to the share
		// panel, so the two slides cannot overlap.
		if ((UnityEngine.Object)button == (UnityEngine.Object)buttonNextToShare)
		{
			SoundManager.PlaySound(sfx, slideSound, false);
			buttonNextToMood.SetActiveRecursively(false);
			TweenPosition s_Tween = TweenPosition.Begin(sharePanel, 1f, new Vector3(0, 0, 0));
			((UITweener)s_Tween).method = (UITweener.Method)2;
			TweenPosition r_Tween = TweenPosition.Begin(resultPanel, 1f, new Vector3(5000, 0, 0));
			((UITweener)r_Tween).method = (UITweener.Method)1;
			yield return new WaitForSeconds(1f);
			buttonNextToMood.SetActiveRecursively(true);
		}
		if ((UnityEngine.Object)button == (UnityEngine.Object)buttonNextToMood)
		{
			SoundManager.PlaySound(sfx, slideSound, false);
			TweenPosition r_Tween2 = TweenPosition.Begin(sharePanel, 1f, new Vector3(5000, 0, 0));
			((UITweener)r_Tween2).method = (UITweener.Method)1;
			// Leaving the share panel starts ShowMood, which ends by loading the menu.
			StartCoroutine_Auto(ShowMood());
		}
		if ((UnityEngine.Object)button == (UnityEngine.Object)buttonFacebook) Application.OpenURL("http://play.studio.example/fb-redirect");
		if ((UnityEngine.Object)button == (UnityEngine.Object)buttonFacebookShare)
		{
			// When the saved login flag is 1, the in-app Facebook dialog is used with score and
			// level in its caption; otherwise the browser feed dialog is opened instead.
			if (PlayerPrefs.GetInt("LogInFB") == 1)
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();
				dict.Add("link", "http://www.facebook.com/examplestudio/");
				dict.Add("name", TextManager.GetText("FB_LinkName"));
				dict.Add("picture", "http://www.game.example/download/icon-256.jpg");
				dict.Add("caption", "Yes! I just scored " + gameManager.totalScore + " on level " + GetLevel() + "-" + GetSubLevel() + " in Bookstore Dash");
				dict.Add("description", TextManager.GetText("FB_Description"));
				FacebookAndroid.showDialog("stream.publish", dict);
			}
			else RedirectShareFacebook();
		}
		if ((UnityEngine.Object)button == (UnityEngine.Object)buttonTwitter) Application.OpenURL("http://www.twitter.com/examplestudio");
		// The tweet text is URL-encoded by hand (%20 for spaces); only the score and level numbers
		// are inserted, and these need no encoding.
		if ((UnityEngine.Object)button == (UnityEngine.Object)buttonTwitterShare) Application.OpenURL("https://twitter.com/share?text=Yes!%20I%20just%20scored%20" + gameManager.totalScore + "%20on%20level%20" + GetLevel() + "-" + GetSubLevel() + "%20in&hashtags=BookstoreDash");
	}

	public virtual void RedirectShareFacebook()
	{
		string text = string.Empty;
		text = text + "https://www.facebook.com/dialog/feed?";
		text = text + "app_id=YOUR_FACEBOOK_APP_ID&";
		text = text + "link=https://www.facebook.com/examplestudio&";
		text = text + "picture=http://www.game.example/download/icon-256.jpg&";
		// Name and description come from text entries already URL-encoded, because this
		// concatenation encodes nothing.
		text = text + ("name=" + TextManager.GetText("FB_LinkName_Encoded") + "&");
		text = text + ("caption=Yes!%20I%20just%20scored%20" + gameManager.totalScore + "%20on%20level%20" + GetLevel() + "-" + GetSubLevel() + "%20in%20Bookstore%20Dash" + "&");
		text = text + ("description=" + TextManager.GetText("FB_Description_Encoded") + "&");
		text = text + "redirect_uri=https://www.facebook.com";
		Application.OpenURL(text);
	}

	/// <summary>
	/// Waits one second, starts the score count-up, then awards stars by happiness band. At least
	/// starLevel1 gives one star, starLevel2 two and starLevel3 three, so a total equal to
	/// starLevel2 earns two. Each star slides in, the tip tag follows, and the next button returns
	/// last.
	/// </summary>
	public virtual IEnumerator ShowStar()
	{
		buttonNextToShare.SetActiveRecursively(false);
		yield return new WaitForSeconds(1f);
		scoreRunning = true;
		startResult = Time.time;
		yield return new WaitForSeconds(0.5f);
		if (gameManager.totalHappy >= gameManager.starLevel1 && gameManager.totalHappy < gameManager.starLevel2)
		{
			yield return new WaitForSeconds(1f);
			showStar[0] = true;
			yield return new WaitForSeconds(0.5f);
			star[0].active = true;
			tagComeIn = true;
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
		else if (gameManager.totalHappy >= gameManager.starLevel2 && gameManager.totalHappy < gameManager.starLevel3)
		{
			yield return new WaitForSeconds(1f);
			showStar[0] = true;
			yield return new WaitForSeconds(0.5f);
			star[0].active = true;
			yield return new WaitForSeconds(0.5f);
			showStar[0] = false;
			showStar[1] = true;
			yield return new WaitForSeconds(0.5f);
			star[1].active = true;
			tagComeIn = true;
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
		else if (gameManager.totalHappy >= gameManager.starLevel3)
		{
			yield return new WaitForSeconds(1f);
			showStar[0] = true;
			yield return new WaitForSeconds(0.5f);
			star[0].active = true;
			yield return new WaitForSeconds(0.5f);
			showStar[0] = false;
			showStar[1] = true;
			yield return new WaitForSeconds(0.5f);
			star[1].active = true;
			yield return new WaitForSeconds(0.5f);
			showStar[1] = false;
			showStar[2] = true;
			yield return new WaitForSeconds(0.5f);
			star[2].active = true;
			tagComeIn = true;
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
		else
		{
			yield return new WaitForSeconds(1f);
			tagComeIn = true;
			yield return new WaitForSeconds(1f);
			buttonNextToShare.SetActiveRecursively(true);
		}
	}

	public virtual IEnumerator ShowMood()
	{
		// Sets the mood panel's local y to 0, then plays the happy loop at starLevel2 or more,
		// with the stronger sound at starLevel3, or the sad loop below it.
		yield return new WaitForSeconds(0.5f);
		int num;
		int num2 = num = 0;
		Vector3 localPosition;
		Vector3 localPosition2 = localPosition = moodPanel.transform.localPosition;
		float y;
		localPosition2.y = y = num2;
		Vector3 vector;
		moodPanel.transform.localPosition = vector = localPosition2;
		if (gameManager.totalHappy >= gameManager.starLevel2)
		{
			resultTida.animation["Happy"].wrapMode = WrapMode.Loop;
			resultTida.animation.Play("Happy");
			if (gameManager.totalHappy < gameManager.starLevel3) SoundManager.PlaySound(sfx, happySound, false);
			else SoundManager.PlaySound(sfx, happySound2, false);
		}
		else
		{
			resultTida.animation["sad"].wrapMode = WrapMode.Loop;
			resultTida.animation.Play("sad");
			SoundManager.PlaySound(sfx, failSound, false);
		}
		// The menu load waits six seconds in LoadScene, giving the mood animation time to play
		// before the curtains close.
		StartCoroutine_Auto(LoadScene("NewMenu"));
	}

	public virtual IEnumerator MoveCurtain(int slideIn)
	{
		// A value of 0 closes the curtains to x ±1.3, plays the loading sound and shows the
		// loading image; any other value opens them to ±5 and removes the screen filter.
		if (slideIn == 0)
		{
			doorClosing = true;
			screenFilter.SetActiveRecursively(true);
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(1.3f, 0, 0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-1.3f, 0, 0));
			yield return new WaitForSeconds(curtainMoveSpeed);
			SoundManager.PlaySound(sfx, loadingSound, false);
			yield return new WaitForSeconds(0.5f);
			loadingImg.SetActiveRecursively(true);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			TweenPosition.Begin(leftCurtain, curtainMoveSpeed, new Vector3(5, 0, 0));
			TweenPosition.Begin(rightCurtain, curtainMoveSpeed, new Vector3(-5, 0, 0));
			yield return new WaitForSeconds(curtainMoveSpeed);
			screenFilter.SetActiveRecursively(false);
		}
	}
}
