/*
 * Drives one shop visitor, which is one of three kinds. A normal customer walks in, browses a
 * shelf, may queue to ask for information or to buy, and then leaves. A delivery person waits at a
 * drop point. A disturbing visitor plays, cries, sits, phones, or grants a seasonal bonus. Update
 * starts the routine for the current npcType every frame, and each state's one-time entry steps
 * are guarded by comparing the behaviour string with the state. Mood falls over time and through
 * disturbers; it picks the heart icon and decides the happiness score and money given on leaving.
 * Shared pools and queues on GameManager are taken from and handed back as the visitor moves, so
 * Start must run before Update to find them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NPCControl : MonoBehaviour {

	/// <summary>
	/// Name of the state whose one-time entry steps have already begun. Each routine compares it
	/// with npcState so those steps run once, even though Update starts a fresh routine every
	/// frame.
	/// </summary>
	public string behaviour = string.Empty;

	public GameObject backPoint;
	/// <summary>
	/// Shows characterMood as text every frame; it stays blank for the tutorial customer.
	/// </summary>
	public TextMesh moodGate;
	public StateBehaviour npcState;
	public NPCCharacter npcChar;

	// for read book
	public GameObject book;
	/// <summary>
	/// Chooses which local Euler axis neck turns are written to: y normally, x when set. Every neck
	/// rotation in this class branches on it.
	/// </summary>
	public bool reverseNeck;
	public Transform neck;
	public Transform character;

	public NPCHeart heart;
	public NPCEmotion emo;
	public NPCType npcType;
	public string npcName = "Boy";

	/// <summary>
	/// Chances out of 100, overwritten by LoadNpcConfig. Random.Range(0, 100) on ints returns 0 to
	/// 99, so these act as percentages.
	/// </summary>
	private int askInfoPercentage = 30;
	private int askBookPercentage = 30;
	private int leaveBookPercentage = 10;
	private int buyBookPercentage = 80;

	/// <summary>
	/// Mood starts from the config's StartMood and falls toward 0. It picks the heart band, the
	/// warning blink and the score given by AddPointAndMoney.
	/// </summary>
	private float characterMood = 100;
	private float moodRate = 2.0f;
	/// <summary>
	/// Base seconds between mood drops. The period actually used is dampingDecreaseMood +
	/// countItemHappy * 0.25, so each happy item adds a quarter second.
	/// </summary>
	private float dampingDecreaseMood = 1.0f;
	private float decreaseMoodTime = 0.0f;
	private float readingTime = 3.0f;
	private float playingTime = 3.0f;

	/// <summary>
	/// Happiness added on leaving, by mood band: 80 and up, 60 to 80, 40 to 60, 20 to 40, 10 to 20,
	/// above 0 to below 10, and 0 or below.
	/// </summary>
	private int clearHappyPoint1 = 5;
	private int clearHappyPoint2 = 4;
	private int clearHappyPoint3 = 3;
	private int clearHappyPoint4 = 2;
	private int clearHappyPoint5 = 1;
	private int clearHappyPoint6 = -1;
	private int clearHappyPoint7 = -5;
	private int clearDeliveryPoint = 20;
	private int clearDistrurbPoint = 30;

	private int usingClearPower = 3;
	private int usingClearTime = 5;
	/// <summary>
	/// disturbingTime caps how long a disturber keeps up its nuisance. disturbTimeRate is the base
	/// period between StartDisturbing calls, and disturbingRate is the mood each normal customer
	/// loses per call.
	/// </summary>
	private float disturbingTime = 0;
	private float disturbTimeRate = 1;
	private int disturbingRate = 1;

	/// <summary>
	/// Pay range for a customer who leaves with mood above 0. Random.Range on ints excludes the
	/// upper bound, so 500 and 700 give 500 to 699.
	/// </summary>
	private int clearMinMoney = 500;
	private int clearMaxMoney = 700;

	// Other
	[HideInInspector]
	public GameManager gameManager;
	/// <summary>
	/// These flags mark a task as finished by the player. This class only reads them or resets them
	/// to false.
	/// </summary>
	[HideInInspector]
	public bool clearAskInfo = false;
	[HideInInspector]
	public bool clearAskBook = false;
	[HideInInspector]
	public bool clearBuyBook = false;
	[HideInInspector]
	public bool clearDelivery = false;
	[HideInInspector]
	public bool clearKidPlaying = false;
	[HideInInspector]
	public bool clearCrying = false;
	[HideInInspector]
	public bool clearSitting = false;
	[HideInInspector]
	public bool clearTalking = false;

	/// <summary>
	/// Nothing in this class sets isClearing true; Update turns it off after twice the mood drop
	/// period. While it is on, mood does not fall and the clearing animations play.
	/// </summary>
	[HideInInspector]
	public bool isClearing = false;
	[HideInInspector]
	public CharacterBehaviour characterMoving;
	/// <summary>
	/// Set true once the visitor has walked to its queue slot in CheckNextQueue.
	/// </summary>
	[HideInInspector]
	public bool clearable = false;
	[HideInInspector]
	public bool isStartDisturbing = false;
	[HideInInspector]
	public bool isGetDisturb = false;

	private GuiGameControl guiGameControl;

	private Transform deliveryPoint;
	private Transform deliverLeavePoint;
	/// <summary>
	/// Remembers which clearing animation has already started, so each one plays once per clearing.
	/// </summary>
	private string clearingText = string.Empty;
	/// <summary>
	/// Body yaw saved when the customer reaches a shelf point, used to turn back after facing the
	/// player.
	/// </summary>
	private float originEuler;
	private Transform camTrans;
	private float clearingTime;

	[HideInInspector]
	public bool onBuyQueued;

	private bool firstComeIn = false;
	public GameObject readingPoint;
	private GameObject playingPoint;
	private GameObject xmasPoint;
	private NpcStandPoint shelfStandPoint;
	private float startReadingTime = 0.0f;
	/// <summary>
	/// True once this visitor holds a shelf point. The disturbing states leave it set, so a visitor
	/// turned back into a normal customer resumes at the same point.
	/// </summary>
	private bool onShelf = false;
	[HideInInspector]
	public bool isPlaying = false;
	private float refeshMovingQueueBuying = 0.0f;
	private float refeshMovingQueueAsking = 0.0f;
	/// <summary>
	/// One flag per heart band, 0 to 5. SetFlagHeart leaves only the current band set, so
	/// ChangeHeart reacts once each time the band changes.
	/// </summary>
	private bool[] hideHeart = new bool[6];
	/// <summary>
	/// Once set by clearing a playing kid, it is never reset here, which stops the playing timers
	/// for good.
	/// </summary>
	private bool stopPlaying = false;
	
	/// <summary>
	/// Timers in seconds, advanced by Time.deltaTime inside the disturbing routine.
	/// </summary>
	private float startDisturbTime = 0.0f;
	private float startPlayingTime = 0.0f;
	private float startDisturbingTime = 0.0f;

	public GameObject moneyText;
	public GameObject heartEffect;
	private bool isShowEffect = false;
	public GameObject pointer;

	private AudioSource source;
	public AudioClip getInShopSound;
	public AudioClip askInfoSound;
	public AudioClip askBookSound;
	public AudioClip buyBookSound;
	public AudioClip dontBuySound;
	public AudioClip disturbSound;
	public AudioClip clearingSound;
	public AudioClip clearSound;
	private bool isWalking, isHappy;
	/// <summary>
	/// Raised by MoveToShelf when the chosen point is already occupied on arrival; Update then
	/// starts MoveToShelf again.
	/// </summary>
	private bool reFindShelf = false;

	/// <summary>
	/// Make the mood score and the disturber bonus count only once each, however many overlapping
	/// routines reach them.
	/// </summary>
	private bool haveAddedPoint = false;
	private bool haveAddedScoreDisturb = false;

	public virtual void Start () {
		source = (AudioSource)this.gameObject.GetComponent(typeof(AudioSource));
		this.gameObject.name = npcName;
		// GameManager, UI_Game_Root and DatabaseListener are looked up by name, so those objects
		// must exist in the scene before this starts.
		gameManager = (GameManager)GameObject.Find("GameManager").GetComponent(typeof(GameManager));
		characterMoving = (CharacterBehaviour)this.gameObject.GetComponent(typeof(CharacterBehaviour));
		guiGameControl = (GuiGameControl)GameObject.Find("UI_Game_Root").GetComponent(typeof(GuiGameControl));
		// LoadNpcConfig may replace npcType, so the delivery check below must come after it.
		LoadNpcConfig();
		if(npcType == NPCType.Delivery){
			deliveryPoint = GameObject.Find("DeliveryPoint").transform;
			deliverLeavePoint = GameObject.Find("LeaveDeliveryPoint").transform;
		}
		else
			HideBook();
		// SetNeck reassigns neck to a new wrapper, so every later neck rotation turns that
		// wrapper.
		SetNeck();
		// Marks band 5 as current, so the first ChangeHeart does not replay the full-heart change
		// while mood is still above 80.
		SetFlagHeart(5);
		if(pointer != null) pointer.active = false;
		// The heart stays hidden until the visitor reaches the door or drop point.
		HideHeart();
	}
	
	/// <summary>
	/// A new routine starts every frame while earlier ones may still be waiting on yields, so many
	/// can be active at once. The behaviour checks inside them keep each state's entry steps from
	/// repeating.
	/// </summary>
	public virtual void Update () {
		switch(npcType){
			case NPCType.Normal: StartCoroutine(NpcNormalMove()); break;
			case NPCType.Delivery: StartCoroutine(NpcDeliveryMove()); break;
			case NPCType.Distrurb: StartCoroutine(NpcDisturbMove()); break;
		}

		if(npcName != "tutorial1"){
			moodGate.text = string.Empty + characterMood;
		}
		else
			moodGate.text = string.Empty;
		
		if(isClearing){
			clearingTime += Time.deltaTime;
			// Clearing lasts twice the mood drop period. With dampingDecreaseMood 1.0 and
			// countItemHappy 2 the period is 1.5 s, so clearing ends after 3 s.
			if(clearingTime >= (dampingDecreaseMood + gameManager.countItemHappy * 0.25f) * 2){
				isClearing = false;
				clearingText = string.Empty;
				clearingTime = 0;
			}
		}

		if(reFindShelf){
			reFindShelf = false;
			StartCoroutine(MoveToShelf());
		}
		
	}
	
	/// <summary>
	/// Normal customer routine. It first reacts to clears and mood loss while standing still. It
	/// then runs the entry steps of the current state: WalkIn, AskInfo, BookShelf, BuyBook, WalkOut
	/// and QuitShop, in that order within one call. A state set earlier in the same call can
	/// therefore start its entry steps in the same frame.
	/// </summary>
	public virtual IEnumerator NpcNormalMove(){
		// Queue and shelf reactions only run while the character is not walking.
		if(!characterMoving.charStatus.nowWalk){
			if(npcState == StateBehaviour.AskInfo || npcState == StateBehaviour.AskBook || npcState == StateBehaviour.BuyBook){
				if(npcState == StateBehaviour.AskInfo){
					// Info given: go back to browsing and let the rest of the asking queue move
					// up.
					if(clearAskInfo){
						Debug.Log("Clear ask info, customer have got a info.");
						npcState = StateBehaviour.BookShelf;
						StartCoroutine(LeaveAskingQueue());
						// Tutorial dialog step. It sets dialogID, restarts countingDialog and
						// loads the picture and text for key dialogID + "1", such as
						// "tutorial1-3-1". The dialogID check keeps it from reopening. The same
						// pattern repeats for each tutorial step below.
						if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-3-"
							&& !guiGameControl.dialogPanel.active){
							guiGameControl.dialogID = "tutorial1-3-";
							guiGameControl.countingDialog = 0;
							guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
							guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
							guiGameControl.dialogPanel.SetActiveRecursively(true);
						}
						SetPointer("tutorial1", "Ask", false);
						clearingText = string.Empty;
					}
					// While the player is still clearing, start the talk animation once.
					if(isClearing && clearingText != "playTalk"){
						clearingText = "playTalk";
						StartCoroutine(npcChar.PlayTalk());
					}
				}
				if(npcState == StateBehaviour.AskBook){
					
					if(clearAskBook){
						// The behaviour guard keeps the two-second read from being started again
						// by later frames' routines.
						if(behaviour != "ClearAskBook"){
							if(!reverseNeck)
								neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
							else
								neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
							behaviour = "ClearAskBook";
							Debug.Log("Clear ask book, customer have got a book's info.");
							if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-5-"
							&& !guiGameControl.dialogPanel.active){
								guiGameControl.dialogID = "tutorial1-5-";
								guiGameControl.countingDialog = 0;
								guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
								guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
								guiGameControl.dialogPanel.SetActiveRecursively(true);
							}
							SetPointer("tutorial1", false);
							// Turn back to the yaw saved at the shelf before showing the book.
							character.localEulerAngles = new Vector3(character.localEulerAngles.x, originEuler, character.localEulerAngles.z);
							npcChar.PlayRead();
							StartCoroutine(ShowBook());
							yield return new WaitForSeconds(2);
							clearingText = string.Empty;
							HideBook();
							npcState = StateBehaviour.BuyBook;
							onShelf = false;
							// Switch off the shelf point's collider, return the point to the
							// shared pool and free its stand point for the next customer.
							readingPoint.collider.enabled = false;
							gameManager.shelfStandPoint.Add(readingPoint);
							shelfStandPoint.RemoveNPC();
						}
					}
					else{
						if(!onShelf)
							onShelf = true;
						// The player is helping at the shelf: straighten the neck and face the
						// player, 180 degrees from the saved shelf yaw.
						if(isClearing && clearingText != "playTalk"){
							clearingText = "playTalk";
							if(!reverseNeck)
								neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
							else
								neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
							character.localEulerAngles = new Vector3(character.localEulerAngles.x, originEuler + 180, character.localEulerAngles.z);
							StartCoroutine(npcChar.PlayTalk());
						}
					}
				}
				if(npcState == StateBehaviour.BuyBook){
					// A sale ends the visit; AddPointAndMoney scores the mood the customer had at
					// this moment.
					if(clearBuyBook){
						Debug.Log("Clear buy book, customer have bought a book.");
						npcState = StateBehaviour.WalkOut;
						AddPointAndMoney();
						StartCoroutine(LeaveBuyingQueue());
						clearingText = string.Empty;
						SetPointer("tutorial1", "Buy", false);
					}
					if(isClearing && clearingText != "playTalk"){
						clearingText = "playTalk";
						StartCoroutine(npcChar.PlayTalk());
					}
				}

				// The tutorial customer never loses mood or leaves early.
				if(npcName != "tutorial1"){
					// Mood at or below 0: give back whatever this state holds (queue place or
					// shelf point) and walk out unhappy.
					if(characterMood <= 0 && npcState != StateBehaviour.WalkOut){
						if(npcState == StateBehaviour.AskInfo) StartCoroutine(LeaveAskingQueue());
						if(npcState == StateBehaviour.AskBook){
							readingPoint.collider.enabled = false;
							gameManager.shelfStandPoint.Add(readingPoint);
							shelfStandPoint.RemoveNPC();
						}
						if(npcState == StateBehaviour.BuyBook) StartCoroutine(LeaveBuyingQueue());
						// WalkOut is set before the one-frame wait, so the next frame's coroutine
						// does not leave the queue or give back the shelf a second time.
						npcState = StateBehaviour.WalkOut;
						yield return null;
						character.localEulerAngles = new Vector3(character.localEulerAngles.x, originEuler, character.localEulerAngles.z);
						if(!reverseNeck)
							neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
						else
							neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
						SoundManager.PlaySound(source, dontBuySound, false);
						// With mood at or below 0, AddPointAndMoney gives clearHappyPoint7 and
						// clears isPerfectly.
						AddPointAndMoney();
					}
					else{
						// Mood does not fall during the ask-book read.
						if(behaviour != "ClearAskBook"){
							// With dampingDecreaseMood 1.0, moodRate 2 and countItemHappy 0, mood
							// drops by 2 a little after each second. The frame that drops it adds
							// no time. The timer is paused while clearing, or while heart skill or
							// the Christmas happy bonus is on.
							if(decreaseMoodTime > (dampingDecreaseMood + gameManager.countItemHappy * 0.25f) && !isClearing){
								decreaseMoodTime = 0;
								characterMood -= moodRate;
							}
							else{
								if(!gameManager.activeSkill[1] && !gameManager.xmasHappyBonus)
									decreaseMoodTime += Time.deltaTime;
							}
						}
					}
				}
			}
		}
		
		// WalkIn entry: walk to the door, then choose between asking and browsing.
		if(npcState == StateBehaviour.WalkIn){
			if(behaviour != "WalkIn"){
				behaviour = "WalkIn";
				npcChar.PlayWalk();
				if(npcName == "tutorial1" && !guiGameControl.dialogPanel.active){
					guiGameControl.dialogID = "tutorial1-1-";
					guiGameControl.countingDialog = 0;
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				// Only after reaching the door is the tag set to NPC, which makes this customer a
				// target for StartDisturbing.
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoor"), this.gameObject, Vector3.zero, true));
				ShowHeart();
				OpenTheDoor();
				SoundManager.PlaySound(source, getInShopSound, false);
				this.gameObject.tag = "NPC";
			}
			else{
				if(!characterMoving.charStatus.nowWalk){
					if(npcName != "tutorial1"){
						// With askInfoPercentage 30, rolls 31 to 99 browse and rolls 0 to 30 go to
						// ask, unless five are already asking.
						int randomWalking = Random.Range(0, 100);
						if(randomWalking > askInfoPercentage){
							npcState = StateBehaviour.BookShelf;
						}
						else{
							if(gameManager.queueAsking.Count < 5)
								npcState = StateBehaviour.AskInfo;
							else
								npcState = StateBehaviour.BookShelf;
						}
					}
					else{
						npcState = StateBehaviour.AskInfo;
					}
						
				}
			}
		}
		// AskInfo entry: the slot index equals the asking queue's current length, capped at 4, and
		// the customer joins the list only after reaching it.
		if(npcState == StateBehaviour.AskInfo){
			if(behaviour != "AskInfo"){
				behaviour = "AskInfo";
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				if(gameManager.queueAsking.Count < 5)
					yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[gameManager.queueAsking.Count], this.gameObject, Vector3.zero, true));
				else
					yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[4], this.gameObject, Vector3.zero, true));

				npcChar.PlayWait();
				// CheckNextQueue walks to the slot for this object's position once it stands
				// still.
				StartCoroutine(CheckNextQueue("Ask"));
				gameManager.queueAsking.Add(this.gameObject);
				if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-2-"
					&& !guiGameControl.dialogPanel.active){
					guiGameControl.dialogID = "tutorial1-2-";
					guiGameControl.countingDialog = 0;
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
				}
				SetPointer("tutorial1", "Ask", true);
			}
		}
		
		// BookShelf entry: take a new shelf point, or go back to the one still held.
		if(npcState == StateBehaviour.BookShelf){
			if(behaviour != "BookShelf"){
				behaviour = "BookShelf";
				if(!onShelf)
					StartCoroutine(MoveToShelf());
				else
					StartCoroutine(StayOnShelf());
			}
			else{
				if(!characterMoving.charStatus.nowWalk && onShelf){
					// After readingTime seconds at the shelf, roll once to decide what happens
					// next.
					if(startReadingTime >= readingTime){
						onShelf = false;
						if(npcName != "tutorial1"){
							int randomReading = Random.Range(0, 100);

							// Example with askBookPercentage 30, leaveBookPercentage 10 and
							// IncreaseBuyChance 0: rolls 0 to 29 call the player, 30 to 39 put the
							// book back and leave, and 40 to 99 go to buy. A larger
							// IncreaseBuyChance narrows the leave range.
							if(randomReading < askBookPercentage){
								StartCoroutine(CallPlayer());
							}
							else if(randomReading >= askBookPercentage && randomReading < (askBookPercentage + leaveBookPercentage - gameManager.IncreaseBuyChance)){
								StartCoroutine(npcChar.PlayReturnBook());
								yield return new WaitForSeconds(1);
								npcState = StateBehaviour.WalkOut;
								readingPoint.collider.enabled = false;
								gameManager.shelfStandPoint.Add(readingPoint);
								shelfStandPoint.RemoveNPC();
							}
							else{
								HideBook();
								npcState = StateBehaviour.BuyBook;
								readingPoint.collider.enabled = false;
								gameManager.shelfStandPoint.Add(readingPoint);
								shelfStandPoint.RemoveNPC();
							}
						}
						else{
							// The tutorial customer always asks about a book.
							StartCoroutine(CallPlayer());
						}
					}
					else{
						startReadingTime += Time.deltaTime;
					}
				}
			}
		}
		
		// BuyBook entry: queue at the counter unless it is full.
		if(npcState == StateBehaviour.BuyBook){
			if(behaviour != "BuyBook"){
				behaviour = "BuyBook";
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				// Five or more already waiting at the counter: give up and leave unhappy.
				if(gameManager.queueBuying.Count >= 5){
					IDontWannaBuyAnymore();
				}
				else{
					npcChar.PlayWalk();
					// The slot index equals the queue length before this customer joins, so the
					// first customer takes counterStandPoint[0].
					yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[gameManager.queueBuying.Count], this.gameObject, Vector3.zero, true));
					npcChar.PlayWait();
					StartCoroutine(CheckNextQueue("Buy"));
					if(!onBuyQueued){
						onBuyQueued = true;
						gameManager.queueBuying.Add(this.gameObject);
					}
					if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-6-"
						&& !guiGameControl.dialogPanel.active){
						guiGameControl.dialogID = "tutorial1-6-";
						guiGameControl.countingDialog = 0;
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
					SetPointer("tutorial1", "Buy", true);
				}
			}
		}
		
		// WalkOut entry: straighten the neck, walk to ShopDoorOut, open the door, hide the heart
		// and move on to QuitShop.
		if(npcState == StateBehaviour.WalkOut){
			if(behaviour != "WalkOut"){
				behaviour = "WalkOut";
				if(!reverseNeck)
					neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, 0, neck.localEulerAngles.z);
				else
					neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				npcChar.PlayWalk();
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoorOut"), this.gameObject, Vector3.zero, true));
				OpenTheDoor();
				HideHeart();
				npcState = StateBehaviour.QuitShop;
				if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-7-"
					&& !guiGameControl.dialogPanel.active){
					guiGameControl.dialogID = "tutorial1-7-";
					guiGameControl.countingDialog = 0;
					guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
					guiGameControl.dialogPanel.SetActiveRecursively(true);
					// The last tutorial step also turns off gameManager.haveTutorial.
					gameManager.haveTutorial = false;
				}
			}
		}
		
		// QuitShop: walk to ShopEnd, lower the scene count once, then destroy this visitor.
		if(npcState == StateBehaviour.QuitShop){
			if(behaviour != "QuitShop"){
				behaviour = "QuitShop";
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.Find("ShopEnd"), this.gameObject, Vector3.zero, true));
				gameManager.countNPCInScene -= 1;
				HideBook();
				emo.DisableEmotion();
				Destroy(this.gameObject);
			}
		}
		
		// Runs only after every yield in this routine instance has finished, so a routine waiting
		// on a walk updates the heart late.
		ChangeHeart();
	}
	
	/// <summary>
	/// Asks the player about a book. It plays a gesture, turns the body and neck toward the camera
	/// after 1.2 s, and switches to AskBook 0.4 s later.
	/// </summary>
	public virtual IEnumerator CallPlayer(){

		StartCoroutine(npcChar.PlayGesture());
		yield return new WaitForSeconds(1.2f);
		// LookCamera returns a world yaw. Subtracting this object's yaw turns it into the local
		// yaw needed for the body child.
		character.localEulerAngles = new Vector3(character.localEulerAngles.x, LookCamera() - transform.eulerAngles.y, character.localEulerAngles.z);
		if(!reverseNeck)
			neck.localEulerAngles = new Vector3(neck.localEulerAngles.x, -40, neck.localEulerAngles.z);
		else
			neck.localEulerAngles = new Vector3(-40, neck.localEulerAngles.y, neck.localEulerAngles.z);
		if(npcName == "tutorial1" && guiGameControl.dialogID != "tutorial1-4-")
		{
			if(!guiGameControl.dialogPanel.active){
				guiGameControl.dialogID = "tutorial1-4-";
				guiGameControl.countingDialog = 0;
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
			}
			SetPointer("tutorial1", true);
		}
		yield return new WaitForSeconds(0.4f);
		// In AskBook, NpcNormalMove waits for clearAskBook or for mood to run out.
		npcState = StateBehaviour.AskBook;
		SoundManager.PlaySound(source, askBookSound, false);
	}
	
	/// <summary>
	/// Takes a random point out of the shared shelf pool before walking, so no other customer can
	/// choose it. At least one point must be free, because the modulo by Count throws on an empty
	/// list.
	/// </summary>
	public virtual IEnumerator MoveToShelf(){
		int randomShelf = Random.Range(0, 100) % gameManager.shelfStandPoint.Count;
		readingPoint = gameManager.shelfStandPoint[randomShelf];
		gameManager.shelfStandPoint.RemoveAt(randomShelf);

		yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
		npcChar.PlayWalk();
		yield return StartCoroutine(characterMoving.CharacterMoveTo(readingPoint, this.gameObject, Vector3.zero, true));
		shelfStandPoint = (NpcStandPoint)readingPoint.GetComponent(typeof(NpcStandPoint));
		// The point may already hold a visitor on arrival. If not, claim it, enable its collider,
		// save the body yaw and start reading.
		if(shelfStandPoint.GetNPC() == null){
			shelfStandPoint.AddNPC(this.gameObject);
			readingPoint.collider.enabled = true;
			originEuler = character.localEulerAngles.y;
			if(!book.active){
				npcChar.PlayRead();
				StartCoroutine(ShowBook());
			}
			onShelf = true;
		}
		else{
			// Occupied on arrival: Update restarts MoveToShelf to pick another point.
			reFindShelf = true;
		}
	}

	/// <summary>
	/// Walks back to the shelf point already held and resumes reading, without taking a new point
	/// from the pool.
	/// </summary>
	public virtual IEnumerator StayOnShelf(){
		yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
		yield return StartCoroutine(characterMoving.CharacterMoveTo(readingPoint, this.gameObject, Vector3.zero, true));
		originEuler = character.localEulerAngles.y;
		if(!book.active){
			npcChar.PlayRead();
			StartCoroutine(ShowBook());
		}
	}
	
	/// <summary>
	/// Leaves because the counter queue is full. Setting mood to 0 makes AddPointAndMoney give
	/// clearHappyPoint7 and clear isPerfectly.
	/// </summary>
	public virtual void IDontWannaBuyAnymore(){
		StartCoroutine(emo.ShowEmoticon("TooLongQueue"));
		npcState = StateBehaviour.WalkOut;
		characterMood = 0;
		gameManager.LeaveByBuying(this.gameObject);
		SoundManager.PlaySound(source, dontBuySound, false);
		AddPointAndMoney();
	}
	
	/// <summary>
	/// Walks this visitor to the slot matching its current position in the asking or buying queue,
	/// then waits there and becomes clearable. Position 0 is the front, which also plays the ask or
	/// buy sound.
	/// </summary>
	public virtual IEnumerator CheckNextQueue(string state){
		if(state == "Ask"){
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			int queueAskIndex = GetIndexInAskingQueue();
			npcChar.PlayWalk();
			if(queueAskIndex == 0){
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[0], this.gameObject, Vector3.zero, true));
				SoundManager.PlaySound(source, askInfoSound, false);
			}
			else{
				// Indices 5 and above have no slot here: an asking customer gives up and browses,
				// a buying customer leaves unhappy.
				if(queueAskIndex < 5)
					yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[queueAskIndex], this.gameObject, Vector3.zero, true));
				else{
					npcState = StateBehaviour.BookShelf;
					gameManager.LeaveByAsking(this.gameObject);
				}
			}
			npcChar.PlayWait();
			// Set even when the asking visitor was sent back to browse just above.
			clearable = true;
		}
		else if(state == "Buy"){
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			int queueBuyIndex = GetIndexInBuyingQueue();
			npcChar.PlayWalk();
			if(queueBuyIndex == 0){
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[0], this.gameObject, Vector3.zero, true));
				SoundManager.PlaySound(source, buyBookSound, false);
			}
			else{
				if(queueBuyIndex < 5)
					yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[queueBuyIndex], this.gameObject, Vector3.zero, true));
				else
					IDontWannaBuyAnymore();
			}
			npcChar.PlayWait();
			clearable = true;
		}
		
	}
	
	/// <summary>
	/// Reads this visitor's position before calling LeaveByAsking. It then tells each remaining
	/// member not walking out to move up, 0.2 s apart. The list is read live, so changes made
	/// during the waits are seen.
	/// </summary>
	public virtual IEnumerator LeaveAskingQueue(){
		int index = GetIndexInAskingQueue();
		gameManager.LeaveByAsking(this.gameObject);
		for(int i = 0; i < gameManager.queueAsking.Count; i++){
			NPCControl npcQueue = (NPCControl)gameManager.queueAsking[i].GetComponent(typeof(NPCControl));
			if(npcQueue.npcState != StateBehaviour.WalkOut)
				StartCoroutine(npcQueue.MoveToNextQueueAskInfo(index));
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// Returns 0 both for the front of the queue and when this object is not in it.
	/// </summary>
	public virtual int GetIndexInAskingQueue(){
		int moveOutIndex = 0;
		for(int i = 0; i < gameManager.queueAsking.Count; i++){
			if(gameManager.queueAsking[i] == this.gameObject){
				moveOutIndex = i;
				break;
			}
		}
		return moveOutIndex;
	}
	
	/// <summary>
	/// Visitors behind the leaver walk to the slot for their current position, capped at 4, and
	/// recheck their place. The others walk to the front slot 0.
	/// </summary>
	public virtual IEnumerator MoveToNextQueueAskInfo(int moveOutIndex){
		if(GetIndexInAskingQueue() > moveOutIndex){
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			if(GetIndexInAskingQueue() < 5)
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[GetIndexInAskingQueue()], this.gameObject, Vector3.zero, true));
			else
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[4], this.gameObject, Vector3.zero, true));
			npcChar.PlayWait();
			StartCoroutine(CheckNextQueue("Ask"));
		}
		else{
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.infoStandPoint[0], this.gameObject, Vector3.zero, true));
			npcChar.PlayWait();
		}
	}
	
	/// <summary>
	/// Same as LeaveAskingQueue, for the counter queue.
	/// </summary>
	public virtual IEnumerator LeaveBuyingQueue(){
		int index = GetIndexInBuyingQueue();
		gameManager.LeaveByBuying(this.gameObject);
		for(int i = 0; i < gameManager.queueBuying.Count; i++){
			NPCControl npcQueue = (NPCControl)gameManager.queueBuying[i].GetComponent(typeof(NPCControl));
			if(npcQueue.npcState != StateBehaviour.WalkOut)
				StartCoroutine(npcQueue.MoveToNextQueueBuyBook(index));
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	public virtual int GetIndexInBuyingQueue(){
		int moveOutIndex = 0;
		for(int i = 0; i < gameManager.queueBuying.Count; i++){
			if(gameManager.queueBuying[i] == this.gameObject){
				moveOutIndex = i;
				break;
			}
		}
		return moveOutIndex;
	}
	
	/// <summary>
	/// The position is read once at the start. At 5 or more the visitor does not move, and the
	/// CheckNextQueue it starts sends it away through IDontWannaBuyAnymore if the position is still
	/// 5 or more.
	/// </summary>
	public virtual IEnumerator MoveToNextQueueBuyBook(int moveOutIndex){
		int index = GetIndexInBuyingQueue();
		if(index > moveOutIndex){
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			if(index < 5)
				yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[index], this.gameObject, Vector3.zero, true));
			npcChar.PlayWait();
			StartCoroutine(CheckNextQueue("Buy"));
		}
		else{
			yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
			npcChar.PlayWalk();
			yield return StartCoroutine(characterMoving.CharacterMoveTo(gameManager.counterStandPoint[0], this.gameObject, Vector3.zero, true));
			npcChar.PlayWait();
		}
	}

	/// <summary>
	/// Scores the visit once. Mood 70 adds clearHappyPoint2. The mood-above-0 branch also pays
	/// money. Note that mood exactly 80 scores band 1 here, while ChangeHeart shows it in heart
	/// band 4.
	/// </summary>
	public virtual void AddPointAndMoney(){
		if(!haveAddedPoint){
			haveAddedPoint = true;
			if(characterMood > 0){
				if(characterMood >= 80)
					gameManager.totalHappy += clearHappyPoint1;
				else if(characterMood < 80 && characterMood >= 60)
					gameManager.totalHappy += clearHappyPoint2;
				else if(characterMood < 60 && characterMood >= 40)
					gameManager.totalHappy += clearHappyPoint3;
				else if(characterMood < 40 && characterMood >= 20)
					gameManager.totalHappy += clearHappyPoint4;
				else if(characterMood < 20 && characterMood >= 10)
					gameManager.totalHappy += clearHappyPoint5;
				else if(characterMood < 10 && characterMood > 0)
					gameManager.totalHappy += clearHappyPoint6;
				
				// Example: a roll of 600 with bonusMoneyEffect 0.5 gives hpBonus 300 and 900 in
				// total. The floating text shows "+900".
				int randomCoin = Random.Range(clearMinMoney, clearMaxMoney);
				int hpBonus = (int)(randomCoin * gameManager.bonusMoneyEffect);
				randomCoin += hpBonus;
				GameObject t = (GameObject)Instantiate(moneyText);
				((TextMesh)t.GetComponent(typeof(TextMesh))).text = "+" + randomCoin;
				// With skill 0 or the Christmas money bonus on, four times the shown amount is
				// added: 3600 in the example above.
				if(!gameManager.activeSkill[0] && !gameManager.xmasMoneyBonus)
					gameManager.totalMoney += randomCoin;
				else
					gameManager.totalMoney += randomCoin * 4;
			}
			else{
				// Leaving at mood 0 or below pays nothing and loses the perfect mark.
				gameManager.totalHappy += clearHappyPoint7;
				gameManager.isPerfectly = false;
			}
		}
	}

	/// <summary>
	/// Delivery routine. WalkIn moves straight to Delivery, then the visitor walks to DeliveryPoint
	/// and waits in DeliveryWaiting until cleared or out of mood, and finally leaves through
	/// LeaveDeliveryPoint.
	/// </summary>
	public virtual IEnumerator NpcDeliveryMove(){
		GameObject d_point = null;
		switch(npcState){
			case StateBehaviour.WalkIn :
				npcState = StateBehaviour.Delivery;
				break;
			case StateBehaviour.WalkOut :
				if(behaviour != "WalkOut"){
					emo.HideDisturbEmotion();
					behaviour = "WalkOut";
					npcChar.PlayWalk();
					HideHeart();
					d_point = GameObject.Find("DeliveryPoint");
					// The drop point's collider is switched off as the delivery person leaves.
					d_point.collider.enabled = false;
					yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
					yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.Find("LeaveDeliveryPoint"), this.gameObject, Vector3.zero, true));
					emo.DisableEmotion();
					// Destroy takes effect at the end of the frame, so the count on the next line
					// is still lowered.
					Destroy(this.gameObject);
					gameManager.countNPCInScene -= 1;
				}
				break;
			case StateBehaviour.Delivery :
				if(behaviour != "Delivery"){
					behaviour = "Delivery";
					d_point = GameObject.Find("DeliveryPoint");
					// The drop point's collider is on only while a delivery person stands there
					// waiting.
					d_point.collider.enabled = false;
					npcChar.PlayWalk();
					yield return StartCoroutine(characterMoving.CharacterMoveTo(d_point, this.gameObject, Vector3.zero, true));
					d_point.collider.enabled = true;
					ShowHeart();
					npcState = StateBehaviour.DeliveryWaiting;
					gameManager.queueDeliver.Add(this.gameObject);
					SoundManager.PlaySound(source, disturbSound, false);
				}
				break;
			case StateBehaviour.DeliveryWaiting :
				if(behaviour != "DeliveryWaiting"){
					behaviour = "DeliveryWaiting";
					npcChar.PlayWait();
					emo.ShowDisturbEmotion();
					if(npcName == "delivery_tutorial" && guiGameControl.dialogID != "DeliveryTutorial"
						&& !guiGameControl.dialogPanel.active){
						guiGameControl.dialogID = "DeliveryTutorial";
						guiGameControl.countingDialog = 0;
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
					SetPointer("delivery_tutorial", true);
				}
				else{
					if(clearDelivery){
						clearDelivery = false;
						d_point = GameObject.Find("DeliveryPoint");
						d_point.collider.enabled = false;
						// A cleared delivery gives clearDeliveryPoint plus, once,
						// clearDistrurbPoint, but not the mood score from AddPointAndMoney.
						gameManager.totalHappy += clearDeliveryPoint;
						yield return StartCoroutine(npcChar.PlayCloseBox());
						npcState = StateBehaviour.WalkOut;
						gameManager.LeaveByDelivery(this.gameObject);
						SetPointer("delivery_tutorial", false);
						AddScoreDisturbing();
					}
					else{
						// While the player is clearing, the open-box animation and clearing sound
						// start once.
						if(isClearing && clearingText != "delivery"){
							clearingText = "delivery";
							StartCoroutine(npcChar.PlayOpenBox());
							SoundManager.PlaySound(source, clearingSound, false);
						}
						else{
							// Out of mood: free the drop point and leave unhappy with the low
							// score.
							if(characterMood <= 0){
								d_point = GameObject.Find("DeliveryPoint");
								d_point.collider.enabled = false;
								npcState = StateBehaviour.WalkOut;
								gameManager.LeaveByDelivery(this.gameObject);
								SoundManager.PlaySound(source, dontBuySound, false);
								AddPointAndMoney();
							}
							else{
								if(decreaseMoodTime > (dampingDecreaseMood + gameManager.countItemHappy * 0.25f) && !isClearing){
									decreaseMoodTime = 0;
									characterMood -= moodRate;
								}
								else{
									// Unlike the normal customer, only skill 1 pauses this timer.
									if(!gameManager.activeSkill[1])
										decreaseMoodTime += Time.deltaTime;
								}
							}
						}
					}
				}
				break;
		}
		ChangeHeart();
	}
	
	/// <summary>
	/// Routine for disturbing visitors: kids who play, customers who cry, sit or phone at a shelf,
	/// and Santa visitors who grant a bonus. After the per-state handling it also runs QuitShop.
	/// ChangeHeart is not called here.
	/// </summary>
	public virtual IEnumerator NpcDisturbMove(){
		// This check matches "Santa" with that exact case. A non-Santa disturber lowers normal
		// customers' mood every disturbTimeRate + countItemHappy * 0.25 seconds while
		// isStartDisturbing is on; with 1 and 2 that is every 1.5 s.
		if(npcName.IndexOf("Santa") == -1){
			if(isStartDisturbing){
				if(startDisturbTime >= (disturbTimeRate + gameManager.countItemHappy * 0.25f)){
					startDisturbTime = 0;
					StartDisturbing();
				}
				else
					startDisturbTime += Time.deltaTime;
			}
		}
		switch(npcState){
			case StateBehaviour.WalkIn :
				if(behaviour != "WalkIn"){
					behaviour = "WalkIn";
					npcChar.PlayWalk();
					yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoor"), this.gameObject, Vector3.zero, true));
					OpenTheDoor();
					if(npcName.ToLower().IndexOf("santa") == -1)
						ShowHeart();
					SoundManager.PlaySound(source, getInShopSound, false);
				}
				else{
					if(!characterMoving.charStatus.nowWalk){
						// Kids take a random playing point and count as an active disturber from
						// here on.
						if(npcName == "Kid" || npcName == "kid_tutorial"){
							RandomPlayingPoint();
							npcState = StateBehaviour.Walking;
							gameManager.disturbNPCInScene = gameManager.disturbNPCInScene + 1;
							startDisturbingTime = 0;
						}
						else if(npcName.ToLower().IndexOf("santa") != -1){
							if(!isWalking){
								isWalking = true;
								RandomXmasPoint();
								npcChar.PlayWalk();
								if(npcName.ToLower().IndexOf("tutorial") != -1 && guiGameControl.dialogID != "SantaTutorial" 
									&& !guiGameControl.dialogPanel.active){
									guiGameControl.dialogID = "SantaTutorial";
									guiGameControl.countingDialog = 0;
									guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
									guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
									guiGameControl.dialogPanel.SetActiveRecursively(true);
								}
								yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
								yield return StartCoroutine(characterMoving.CharacterMoveTo(xmasPoint, this.gameObject, Vector3.zero, true));
								// Only names ending in _tutorial pass their own name. Others pass
								// an empty name, which SetPointer matches only when npcName is
								// empty.
								SetPointer(npcName.EndsWith("_tutorial") ? npcName : "", true);
								npcState = StateBehaviour.XmasTime;
							}
						}
						else{
							// Crying, sitting and talking visitors start out browsing a shelf.
							npcState = StateBehaviour.BookShelf;
						}
					}
				}
				break;
			case StateBehaviour.BookShelf :
				if(behaviour != "BookShelf"){
					behaviour = "BookShelf";
					StartCoroutine(MoveToShelf());
					startReadingTime = 0;
				}
				else{
					if(!characterMoving.charStatus.nowWalk && onShelf){
						// After readingTime seconds at the shelf, the visitor's name picks which
						// nuisance begins, and it then counts as an active disturber.
						if(startReadingTime >= readingTime){
							startReadingTime = 0;
							if(npcName == "Crying" || npcName == "crying_tutorial"){
								StartCoroutine(npcChar.PlaySpoil());
								yield return new WaitForSeconds(0.5f);
								npcState = StateBehaviour.Crying;
								gameManager.disturbNPCInScene = gameManager.disturbNPCInScene + 1;
							}
							else if(npcName == "Talking" || npcName == "talking_tutorial"){
								StartCoroutine(npcChar.PlayTalkPhone());
								yield return new WaitForSeconds(0.5f);
								npcState = StateBehaviour.Talking;
								gameManager.disturbNPCInScene = gameManager.disturbNPCInScene + 1;
							}
							else if(npcName == "Sitting" || npcName == "sitting_tutorial"){
								StartCoroutine(npcChar.PlaySitDown());
								yield return new WaitForSeconds(0.5f);
								npcState = StateBehaviour.Sitting;
								gameManager.disturbNPCInScene = gameManager.disturbNPCInScene + 1;
							}
						}
						else{
							startReadingTime += Time.deltaTime;
						}
					}
				}
				break;
			// countNPCInScene drops here, so the QuitShop step below does not lower it again.
			case StateBehaviour.WalkOut :
				if(behaviour != "WalkOut"){
					behaviour = "WalkOut";
					npcChar.PlayWalk();
					yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
					yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.FindWithTag("ShopDoorOut"), this.gameObject, Vector3.zero, true));
					gameManager.countNPCInScene -= 1;
					OpenTheDoor();
					HideHeart();
					npcState = StateBehaviour.QuitShop;
				}
				break;
			// Playing: the kid faces the camera and nods with the neck at -40. Every playingTime
			// seconds it runs to another point, until the player clears it or the disturb time
			// runs out.
			case StateBehaviour.Playing :
				if(behaviour != "Playing"){
					if(!isStartDisturbing) isStartDisturbing = true;
					startPlayingTime = 0;
					behaviour = "Playing";
					npcChar.PlayNaugthy();
					emo.ShowDisturbEmotion();
				}
				else{
					Transform lookTarget = null;
					Vector3 relative = new Vector3();
					Quaternion rotation = new Quaternion();
					if(!isClearing){
						if(!stopPlaying){
							lookTarget = GameObject.Find("Main Camera").transform;
							relative = lookTarget.position - transform.position;
							rotation = Quaternion.LookRotation(relative);
							transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
							if(startPlayingTime >= playingTime){
								if(!clearKidPlaying){
									startPlayingTime = 0;
									neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
									RandomPlayingPoint();
									npcState = StateBehaviour.Walking;
									isPlaying = false;
								}
							}
							else{
								neck.localEulerAngles = new Vector3(-40, neck.localEulerAngles.y, neck.localEulerAngles.z);
								startPlayingTime += Time.deltaTime;
							}

							// startDisturbingTime counts only time spent playing while not being
							// cleared. Once it passes disturbingTime, the kid leaves without the
							// disturb bonus.
							if(startDisturbingTime > disturbingTime){
								startDisturbingTime = 0;
								npcState = StateBehaviour.WalkOut;
								isStartDisturbing = false;
								neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
								gameManager.disturbNPCInScene -= 1;
								playingPoint.collider.enabled = false;
								emo.HideDisturbEmotion();
							}
							else{
								startDisturbingTime += Time.deltaTime;
							}
						}
					}
					else{
						// Once clearing starts, stopPlaying stays true, so the playing timer and
						// the disturb time limit stop for good.
						stopPlaying = true;
						neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
						if(clearingText != "clearPlaying"){
							// Turn the body toward the object named Tida and play the sorry
							// animation once.
							lookTarget = GameObject.Find("Tida").transform;
							relative = lookTarget.position - transform.position;
							rotation = Quaternion.LookRotation(relative);
							transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
							clearingText = "clearPlaying";
							npcChar.PlaySorry();
						}
						startPlayingTime = 0;
					}
					// Only a kid standing at its playing point can be finished; it leaves with the
					// disturb bonus.
					if(isPlaying && clearKidPlaying){
						clearKidPlaying = false;
						isPlaying = false;
						isStartDisturbing = false;
						playingPoint.collider.enabled = false;
						npcState = StateBehaviour.WalkOut;
						AddScoreDisturbing();
						StartCoroutine(emo.ShowEmoticon("SoSorry"));
						gameManager.disturbNPCInScene -= 1;
						neck.localEulerAngles = new Vector3(0, neck.localEulerAngles.y, neck.localEulerAngles.z);
					}
				}
				break;
			case StateBehaviour.Walking :
				if(behaviour != "Walking"){
					behaviour = "Walking";
					npcChar.PlayWalk();
					SetPointer("kid_tutorial", false);
					emo.HideDisturbEmotion();
					yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
					// On arrival, claim the point's stand slot and enable its collider, then play
					// there.
					yield return StartCoroutine(characterMoving.CharacterMoveTo(playingPoint, this.gameObject, Vector3.zero, true));
					ActivePlayPointCollider();
					npcState = StateBehaviour.Playing;
					isPlaying = true;
					if(npcName == "kid_tutorial" && guiGameControl.dialogID != "KidTutorial" 
						&& !guiGameControl.dialogPanel.active){
						guiGameControl.dialogID = "KidTutorial";
						guiGameControl.countingDialog = 0;
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
					SetPointer("kid_tutorial", true);
				}
				// Clearing stops the kid mid-run and turns it toward Tida once.
				if(isClearing){
					yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
					if(clearingText != "clearPlaying"){
						Transform lookTarget = GameObject.Find("Tida").transform;
						Vector3 relative = lookTarget.position - transform.position;
						Quaternion rotation = Quaternion.LookRotation(relative);
						transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
						clearingText = "clearPlaying";
						npcChar.PlaySorry();
					}
				}
				break;
			// Crying: starts the disturbing sound and emotion once. The visitor returns to normal
			// when cleared (with bonus) or after disturbingTime (without).
			case StateBehaviour.Crying :
				if(behaviour != "Crying"){
					behaviour = "Crying";
					if(!isStartDisturbing){
						isStartDisturbing = true;
						startDisturbingTime = 0;
						emo.ShowDisturbEmotion();
						SoundManager.PlaySound(source, disturbSound, true);
					}
				}
				else{
					if(npcName == "crying_tutorial" && !guiGameControl.dialogPanel.active && guiGameControl.dialogID != "CryingTutorial"){
						Debug.Log("ShowDialog : crying_tutorial");
						guiGameControl.dialogID = "CryingTutorial";
						guiGameControl.countingDialog = 0;
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
					SetPointer("crying_tutorial", true);
					// Resetting startDisturbingTime while clearing keeps the time limit from
					// firing mid-clear. The toy animation plays only when gameManager.haveToy is
					// set.
					if(isClearing){
						SoundManager.StopSound(source);
						if(gameManager.haveToy && clearingText != "clearCrying"){
							npcChar.PlayGetToy();
							clearingText = "clearCrying";
						}
						startDisturbingTime = 0;
					}
					else{
						if(clearCrying){
							clearCrying = false;
							isStartDisturbing = false;
							AddScoreDisturbing();
							BackToNormalNPC();
							SetPointer("crying_tutorial", false);
							StartCoroutine(emo.ShowEmoticon("SoSorry"));
							SoundManager.PlaySound(source, clearSound, false);
						}
						else{
							// Time ran out: the visitor stops crying and becomes a normal customer
							// with no disturb bonus.
							if(startDisturbingTime > disturbingTime){
								emo.HideDisturbEmotion();
								npcChar.StopCry();
								yield return new WaitForSeconds(0.4f);
								BackToNormalNPC();
								SoundManager.StopSound(source);
							}
							else{
								startDisturbingTime += Time.deltaTime;
							}
						}
					}
				}
				break;
			// Sitting works like Crying but without sound, and stands up when cleared or when time
			// runs out.
			case StateBehaviour.Sitting :
				if(behaviour != "Sitting"){
					behaviour = "Sitting";
					if(!isStartDisturbing){
						isStartDisturbing = true;
						startDisturbingTime = 0;
						emo.ShowDisturbEmotion();
					}
				}
				else{
					if(isClearing){
						if(clearingText != "clearSitting"){
							clearingText = "clearSitting";
							npcChar.PlayStandUp();
						}
						startDisturbingTime = 0;
					}
					else{
						if(npcName == "sitting_tutorial" && guiGameControl.dialogID != "SittingTutorial"
							&& !guiGameControl.dialogPanel.active){
							guiGameControl.dialogID = "SittingTutorial";
							guiGameControl.countingDialog = 0;
							guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
							guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
							guiGameControl.dialogPanel.SetActiveRecursively(true);
						}
						SetPointer("sitting_tutorial", true);
						if(clearSitting){
							clearSitting = false;
							isStartDisturbing = false;
							AddScoreDisturbing();
							BackToNormalNPC();
							SetPointer("sitting_tutorial", false);
							StartCoroutine(emo.ShowEmoticon("SoSorry"));
						}
						else{
							if(startDisturbingTime > disturbingTime){
								emo.HideDisturbEmotion();
								npcChar.PlayStandUp();
								yield return new WaitForSeconds(0.4f);
								BackToNormalNPC();
							}
							else{
								startDisturbingTime += Time.deltaTime;
							}
						}
					}
				}
				break;
			// Talking on the phone works like Crying, with its own sorry and end-call animations.
			case StateBehaviour.Talking :
				if(behaviour != "Talking"){
					behaviour = "Talking";
					if(!isStartDisturbing){
						isStartDisturbing = true;
						startDisturbingTime = 0;
						emo.ShowDisturbEmotion();
						SoundManager.PlaySound(source, disturbSound, false);
					}
				}
				else{
					if(npcName == "talking_tutorial" && guiGameControl.dialogID != "TalkingTutorial"
						&& !guiGameControl.dialogPanel.active){
						guiGameControl.dialogID = "TalkingTutorial";
						guiGameControl.countingDialog = 0;
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID + "" + (guiGameControl.countingDialog + 1));
						guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
					SetPointer("talking_tutorial", true);
					if(isClearing){
						if(clearingText != "clearTalking"){
							StartCoroutine(npcChar.PlaySorryPhone());
							yield return new WaitForSeconds(0.3f);
							Transform lookTarget = GameObject.Find("Tida").transform;
							Vector3 relative = lookTarget.position - transform.position;
							Quaternion rotation = Quaternion.LookRotation(relative);
							transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
							// The visitor is turned toward Tida and then 180 degrees more, so its
							// back faces it. The clear step below turns another 180 degrees back.
							transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 180, transform.eulerAngles.z);
							clearingText = "clearTalking";
						}
						startDisturbingTime = 0;
					}
					else{
						if(clearTalking){
							clearTalking = false;
							isStartDisturbing = false;
							AddScoreDisturbing();
							transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 180, transform.eulerAngles.z);
							BackToNormalNPC();
							SetPointer("talking_tutorial", false);
							StartCoroutine(emo.ShowEmoticon("SoSorry"));
						}
						else{
							if(startDisturbingTime > disturbingTime){
								emo.HideDisturbEmotion();
								StartCoroutine(npcChar.PlayEndCall());
								yield return new WaitForSeconds(0.4f);
								BackToNormalNPC();
							}
							else{
								startDisturbingTime += Time.deltaTime;
							}
						}
					}
				}
				break;
			// XmasTime: a name containing money or heart turns on the matching bonus for
			// disturbingTime seconds. The money bonus quadruples payouts in AddPointAndMoney; the
			// heart bonus pauses normal mood loss and makes ChangeHeart reset mood to 100.
			case StateBehaviour.XmasTime :
				if(behaviour != "XmasTime"){
					behaviour = "XmasTime";
					startDisturbingTime = 0;
					startPlayingTime = 0;
					isWalking = false;
					if(npcName.IndexOf("money") != -1){
						gameManager.xmasMoneyBonus = true;
						guiGameControl.ShowCoinFX();
					}
					if(npcName.IndexOf("heart") != -1)
						gameManager.xmasHappyBonus = true;
					Debug.Log("disturbingTime : " + disturbingTime + " / playingTime : " + playingTime);
					emo.ShowDisturbEmotion();
				}
				else{
					// Alternates playingTime seconds of happy animation facing the camera with a
					// walk to a new random Christmas point. Walking time also counts toward
					// disturbingTime.
					if(startDisturbingTime < disturbingTime){
						startDisturbingTime += Time.deltaTime;
						if(startPlayingTime < playingTime){
							startPlayingTime += Time.deltaTime;
							if(!isHappy){
								isHappy = true;
								isWalking = false;
								npcChar.PlayHappy();
								Transform lookTarget = GameObject.Find("Main Camera").transform;
								Vector3 relative = lookTarget.position - transform.position;
								Quaternion rotation = Quaternion.LookRotation(relative);
								transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
							}
						}
						else{
							if(!isWalking){
								SetPointer(npcName.EndsWith("_tutorial") ? npcName : "", false);
								isWalking = true;
								isHappy = false;
								npcChar.PlayWalk();
								RandomXmasPoint();
								yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
								yield return StartCoroutine(characterMoving.CharacterMoveTo(xmasPoint, this.gameObject, Vector3.zero, true));
								startPlayingTime = 0;
							}
						}
					}
					else{
						// Total time used up: clear the bonus flags this visitor set and walk out.
						npcState = StateBehaviour.WalkOut;
						if(npcName.IndexOf("money") != -1)
							gameManager.xmasMoneyBonus = false;
						if(npcName.IndexOf("heart") != -1)
							gameManager.xmasHappyBonus = false;
						emo.HideDisturbEmotion();
					}
				}
				break;
		}
		// Also reached by the delivery and normal kinds only through their own routines; here it
		// serves the disturbing kind, which already lowered the count at WalkOut.
		if(npcState == StateBehaviour.QuitShop){
			if(behaviour != "QuitShop"){
				behaviour = "QuitShop";
				yield return StartCoroutine(characterMoving.StopCharacterMoveTo());
				yield return StartCoroutine(characterMoving.CharacterMoveTo(GameObject.Find("ShopEnd"), this.gameObject, Vector3.zero, true));
				emo.DisableEmotion();
				Destroy(this.gameObject);
			}
		}
		
	}
	
	/// <summary>
	/// Turns a disturber into a normal customer at BookShelf. It runs only while the object is not
	/// yet tagged NPC, so repeated calls from later frames change nothing. Because onShelf is still
	/// set, NpcNormalMove resumes at the same shelf point through StayOnShelf.
	/// </summary>
	public virtual void BackToNormalNPC(){
		if(this.gameObject.tag != "NPC"){
			isStartDisturbing = false;
			npcType = NPCType.Normal;
			this.gameObject.tag = "NPC";
			npcState = StateBehaviour.BookShelf;
			startReadingTime = 0;
			gameManager.disturbNPCInScene -= 1;
		}
	}
	
	/// <summary>
	/// Chooses the new index before the old point goes back into the pool, so the old point, added
	/// at the end, cannot be chosen again. With 3 free points and a roll of 47, index 47 % 3 = 2 is
	/// taken. The pool must hold at least one point before the add.
	/// </summary>
	public virtual void RandomPlayingPoint(){
		int randomPlayingPoint = Random.Range(0, 100) % gameManager.runPlayingPoint.Count;
		if(playingPoint != null){
			playingPoint.collider.enabled = false;
			gameManager.runPlayingPoint.Add(playingPoint);
			playingPoint = null;
		}
		playingPoint = gameManager.runPlayingPoint[randomPlayingPoint];
		gameManager.runPlayingPoint.RemoveAt(randomPlayingPoint);
	}
	
	/// <summary>
	/// Same handling as RandomPlayingPoint for Christmas points, without any collider changes.
	/// </summary>
	public virtual void RandomXmasPoint(){
		int randomXmasPoint = Random.Range(0, 100) % gameManager.xmasPoints.Count;
		if(xmasPoint != null){
			gameManager.xmasPoints.Add(xmasPoint);
			xmasPoint = null;
		}
		xmasPoint = gameManager.xmasPoints[randomXmasPoint];
		gameManager.xmasPoints.RemoveAt(randomXmasPoint);
	}
	
	/// <summary>
	/// Claims the playing point's stand slot and enables its collider so the kid can be cleared
	/// there.
	/// </summary>
	public virtual void ActivePlayPointCollider(){
		playingPoint.collider.enabled = true;
		NpcStandPoint nsp = (NpcStandPoint)playingPoint.GetComponent(typeof(NpcStandPoint));
		nsp.AddNPC(this.gameObject);
		isPlaying = true;
	}
	
	/// <summary>
	/// Adds clearDistrurbPoint at most once for the life of this visitor.
	/// </summary>
	public virtual void AddScoreDisturbing(){
		if(!haveAddedScoreDisturb){
			haveAddedScoreDisturb = true;
			gameManager.totalHappy += clearDistrurbPoint;
		}
	}

	/// <summary>
	/// Tutorial variants read the config of their base visitor, and any name containing santa in
	/// any case reads Santa. Every matching entry is applied, so the last match wins; with no
	/// match, the field defaults stay.
	/// </summary>
	public virtual void LoadNpcConfig(){
		DataManager databaseManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
		string selectNpc = npcName;
		if(selectNpc == "tutorial1") selectNpc = "Boy";
		if(selectNpc == "delivery_tutorial") selectNpc = "DeliverMan";
		if(selectNpc == "crying_tutorial") selectNpc = "Crying";
		if(selectNpc == "talking_tutorial") selectNpc = "Talking";
		if(selectNpc == "sitting_tutorial") selectNpc = "Sitting";
		if(selectNpc == "kid_tutorial") selectNpc = "Kid";
		if(selectNpc.ToLower().IndexOf("santa") != -1) selectNpc = "Santa";
		for(int i = 0; i < databaseManager.npcConfig.personConfigList.Count; i++){
			NpcPerson npc = databaseManager.npcConfig.personConfigList[i];
			if(npc.Name == selectNpc){
				// The config's numeric Type is cast straight to NPCType, so it must follow the
				// enum's member order.
				npcType = (NPCType)npc.Type;
				askInfoPercentage = npc.AskInfoPercentage;
				askBookPercentage = npc.AskBookPercentage;
				leaveBookPercentage = npc.LeaveStorePercentage;
				buyBookPercentage = npc.BuyBookPercentage;
				characterMood = npc.StartMood;
				moodRate = npc.DecreaseMoodRate;
				dampingDecreaseMood = npc.DecreaseMoodTime;
				readingTime = npc.ReadingTime;
				playingTime = npc.PlayingTime;
				clearHappyPoint1 = npc.HappyBonusPoint1;
				clearHappyPoint2 = npc.HappyBonusPoint2;
				clearHappyPoint3 = npc.HappyBonusPoint3;
				clearHappyPoint4 = npc.HappyBonusPoint4;
				clearHappyPoint5 = npc.HappyBonusPoint5;
				clearHappyPoint6 = npc.HappyBonusPoint6;
				clearHappyPoint7 = npc.HappyBonusPoint7;
				clearDeliveryPoint = npc.DeliveryBonusPoint;
				clearDistrurbPoint = npc.DisturbBonusPoint;
				clearMinMoney = npc.MinMoney;
				clearMaxMoney = npc.MaxMoney;
				disturbingTime = npc.DisturbingTime;
				disturbTimeRate = npc.DisturbTimeRate;
				disturbingRate = npc.DisturbingRate;
			}
		}
		
	}

	/// <summary>
	/// Lowers the mood of every object tagged NPC whose type is Normal. Normal customers get that
	/// tag at the door, and disturbers get it in BackToNormalNPC.
	/// </summary>
	public virtual void StartDisturbing(){
		GameObject[] npcObject = GameObject.FindGameObjectsWithTag("NPC");
		for(int i = 0; i < npcObject.Length; i++){
			NPCControl npc = (NPCControl)npcObject[i].GetComponent(typeof(NPCControl));
			if(npc.npcType == NPCType.Normal){
				npc.DecreaseMood(disturbingRate);
			}
		}
	}

	//ลด Mood
	public virtual void DecreaseMood(int rate){
		// Ignored while walking in or out, after quitting, or while being cleared. Mood can go
		// below zero here; NpcNormalMove then treats it as out of mood.
		if(npcState != StateBehaviour.WalkOut && 
		npcState != StateBehaviour.QuitShop && 
		npcState != StateBehaviour.WalkIn && 
		!isClearing)
			characterMood -= rate;
	}
	
	/// <summary>
	/// Truncates toward zero, so a mood of 97.5 reads as 97.
	/// </summary>
	public virtual int GetCharacterMood(){
		return (int)characterMood;
	}
	
	/// <summary>
	/// Hits the DoorSensor on the Sensor object each time a visitor passes the door.
	/// </summary>
	public virtual void OpenTheDoor(){
		GameObject sensor = GameObject.Find("Sensor");
		DoorSensor ds = (DoorSensor)sensor.GetComponent(typeof(DoorSensor));
		ds.GetHit();
	}
	
	public virtual IEnumerator ShowBook(){
		
		// Only checked before the half-second wait, so two routines started close together can
		// both show the book.
		if(book != null && !book.active){
			yield return new WaitForSeconds(0.5f);
			book.SetActiveRecursively(true);
		}
	}
	
	public virtual void HideBook(){
		if(book != null && book.active)
			book.SetActiveRecursively(false);
		// Also hides the phone, if the character has one.
		if(npcChar.phone != null) npcChar.phone.active = false;
	}
	
	/// <summary>
	/// Returns the world yaw that points from this visitor toward Main Camera.
	/// </summary>
	public virtual float LookCamera(){
		camTrans = GameObject.Find("Main Camera").transform;
		Vector3 relative = camTrans.position - transform.position;
		Quaternion rot = Quaternion.LookRotation(relative);
		return rot.eulerAngles.y;
	}
	
	/// <summary>
	/// Inserts a new empty object between the neck bone and its parent, and makes neck refer to
	/// that object. Every later neck turn in this class rotates the wrapper, with the bone as its
	/// child. Start is the only caller here.
	/// </summary>
	public virtual void SetNeck(){
		GameObject newNeck = new GameObject();
		Transform par = neck.parent;
		newNeck.transform.parent = par;
		newNeck.transform.localPosition = Vector3.zero;
		neck.parent = newNeck.transform;
		neck = newNeck.transform;
	}
	
	/// <summary>
	/// Runs every frame from the normal and delivery routines. It applies the heart boost, blinks a
	/// warning just above each band edge, and switches the heart icon and emoticon when mood
	/// crosses into a new band.
	/// </summary>
	public virtual void ChangeHeart(){
		if(npcName.ToLower().IndexOf("santa") == -1){
			// With skill 1 or the Christmas happy bonus on, and the heart item not yet used, each
			// non-Santa visitor gets one heart effect and mood set to 100.
			if(gameManager.activeSkill[1] || gameManager.xmasHappyBonus){
				if(!isShowEffect && !gameManager.haveUseItemHeart){
					isShowEffect = true;
					GameObject effect = (GameObject)Instantiate(heartEffect);
					effect.transform.parent = this.transform;
					effect.transform.localPosition = Vector3.zero;
					characterMood = 100;
				}
			}
		}
		if(npcState == StateBehaviour.WalkOut || npcState == StateBehaviour.QuitShop)
			heart.StopWarnHeart();
		else{
			// Warns within two points above each band edge: mood 82 or 81 warns on the way down to
			// 80, and so does anything above 0 up to 2.
			if(characterMood <= 82 && characterMood > 80 ||
				characterMood <= 62 && characterMood > 60 ||
				characterMood <= 42 && characterMood > 40 ||
				characterMood <= 22 && characterMood > 20 ||
				characterMood <= 2 && characterMood > 0)
				heart.WarnHeart();
		}
		
		// The clamp to 100 only runs on the frame the top band is entered.
		if(characterMood > 80 && !hideHeart[5]){
			SetFlagHeart(5);
			heart.ChangeHeart(5);
			StartCoroutine(emo.ShowEmoticon(5));
			if(characterMood > 100) characterMood = 100;
		}
		if(characterMood > 60 && characterMood <= 80 && !hideHeart[4]){
			SetFlagHeart(4);
			heart.ChangeHeart(4);
			StartCoroutine(emo.ShowEmoticon(4));
		}
		if(characterMood > 40 && characterMood <= 60 && !hideHeart[3]){
			SetFlagHeart(3);
			heart.ChangeHeart(3);
			StartCoroutine(emo.ShowEmoticon(3));
		}
		if(characterMood > 20 && characterMood <= 40 && !hideHeart[2]){
			SetFlagHeart(2);
			heart.ChangeHeart(2);
			StartCoroutine(emo.ShowEmoticon(2));
		}
		if(characterMood > 0 && characterMood <= 20 && !hideHeart[1]){
			SetFlagHeart(1);
			heart.ChangeHeart(1);
			StartCoroutine(emo.ShowEmoticon(1));
		}
		if(characterMood <= 0 && !hideHeart[0]){
			SetFlagHeart(0);
			heart.ChangeHeart(0);
			StartCoroutine(emo.ShowEmoticon(0));
		}
	}

	/// <summary>
	/// Marks only the given band as the current one.
	/// </summary>
	public virtual void SetFlagHeart(int index){
		for(int i = 0; i < 6; i++){
			if(i == index) hideHeart[i] = true;
			else hideHeart[i] = false;
		}
	}

	/// <summary>
	/// Acts only for the visitor whose name matches, so tutorial pointers show just for the
	/// tutorial visitor they belong to.
	/// </summary>
	public virtual void SetPointer(string _name, bool flag){
		if(npcName == _name){
			if(pointer != null)
				pointer.active = flag;
		}
	}

	/// <summary>
	/// Toggles the shared ask or buy marker on GameManager for the named visitor; any other target
	/// string does nothing.
	/// </summary>
	public virtual void SetPointer(string _name, string target, bool flag){
		if(npcName == _name){
			switch(target){
				case "Buy" :
					gameManager.buyPoint.active = flag;
					break;
				case "Ask" :
					gameManager.askPoint.active = flag;
					break;
			}
		}
	}
	
	public virtual void HideHeart(){
		if(heart != null)
			heart.HideHeart();
	}
	
	public virtual void ShowHeart(){
		if(heart != null)
			heart.ShowHeart();
	}
	
	/// <summary>
	/// Selects which routine Update runs. LoadNpcConfig casts a number into it, so the order of
	/// members matters.
	/// </summary>
	public enum NPCType{
		Normal,
		Delivery,
		Distrurb
	}
	
	/// <summary>
	/// States shared by all three routines; each routine handles only its own subset. The behaviour
	/// string holds the name of the state whose entry steps have begun.
	/// </summary>
	public enum StateBehaviour{
		WalkIn,
		AskInfo,
		BookShelf,
		AskBook,
		BuyBook,
		WalkOut,
		Delivery,
		DeliveryWaiting,
		Playing,
		Walking,
		Crying,
		Sitting,
		Talking,
		QuitShop,
		XmasTime
	}
}
