/*
 * Runs one in-store round of a shop game: it finds the stand points in the scene, reads the
 * selected level's stage settings and the owned store accessories, then spawns customer NPCs on a
 * random timer until the round clock runs out. Start loads saved data before anything reads it,
 * and StartScene waits for the curtain before spawning the first NPC. Update drives the clock,
 * spawning, a one-off money-loss event and queued dialogs. When time is up and the store is empty,
 * SaveLevelProfile turns money and happiness into a score and stars, unlocks further levels, pays
 * a bonus and reports the results online.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GameManager : MonoBehaviour {

	//---------------------------npc go-------------------//
	public GameObject npcBoy;
	public GameObject npcGirl;
	public GameObject npcSdtGirl;
	public GameObject npcSdtBoy;
	public GameObject npcBizMan;
	public GameObject npcHouseWife;
	public GameObject npcGrandMa;
	public GameObject npcUniBoy;
	public GameObject npcUniGirl;
	
	public GameObject npcYngMom;
	public GameObject npcYoung;
	public GameObject npcSitting;
	public GameObject npcKid;
	public GameObject npcDelivery;
	
	public GameObject npcSanta;
	
	//---------spawn point of npc--------------//
	public Transform spawnNpcNormalPoint;
	public Transform spawnNpcDeliverPoint;
	public Transform spawnNpcDisturbPoint;
	
	//---------npc queue-----//
	public List<GameObject> queueAsking = new List<GameObject>();
	public List<GameObject> queueBuying = new List<GameObject>();
	public List<GameObject> queueDeliver = new List<GameObject>();
	
	//---------point which npc stands-----//
	public List<GameObject> shelfStandPoint = new List<GameObject>();
	
	/// <summary>
	/// Never filled or read by the code shown here.
	/// </summary>
	[HideInInspector]
	public List<GameObject> iShelfStandPoint = new List<GameObject>();
	
	public List<GameObject> counterStandPoint = new List<GameObject>();
	public List<GameObject> infoStandPoint = new List<GameObject>();
	public List<GameObject> deliveryPoint = new List<GameObject>();
	public List<GameObject> runPlayingPoint = new List<GameObject>();
	public List<GameObject> xmasPoints = new List<GameObject>();
	
	//----------------stat of game---------------------//
	
	public int totalMoney = 0; 
	public int totalHappy = 0;
	public int totalScore = 0;
	
	public int addMoney = 0;
	
	//-------------------------------------------------//
	
	private GameObject[] listStandPoint;
	private GameObject[] listPlayPoint;
	private GameObject[] listXmasPoint;
	
	private GuiGameControl guiGameControl;
	private DataManager dataManager;
	private PlayerProfile playerProfile;
	
	private Leaderboard leaderboard;
	private FacebookUtil facebookUtil;
	private AchievementManager acheivement;

	/// <summary>
	/// Number of NPCs alive in the scene; CreateNPC adds one per spawn, and the round only ends
	/// once this is back to zero.
	/// </summary>
	[HideInInspector]
	public int countNPCInScene;
	
	/// <summary>
	/// Subtracted from countNPCInScene in Update, so that disturbing NPCs do not block further
	/// disturbing spawns.
	/// </summary>
	[HideInInspector]
	public int disturbNPCInScene;
	
	/// <summary>
	/// Filled by LoadStageConfig with NPC type names. Normal types are drawn with repeats; each
	/// disturbing type is removed when drawn, so it spawns at most once.
	/// </summary>
	public List<string> listNPCNormal = new List<string>();
	public List<string> listNPCDisturb = new List<string>();
	
	private int maximumNPC;
	/// <summary>
	/// Tutorial NPC name for this stage, lowercased by LoadStageConfig. CreateNPC compares it to
	/// swap in a tutorial variant.
	/// </summary>
	private string npcTutorial = "none";
	
	[HideInInspector]
	public bool haveTutorial;
	
	/// <summary>
	/// Counts every CreateNPC call; RandomNPC only allows disturbing types once this reaches 5.
	/// </summary>
	private int countNPC = 0;
	
	[HideInInspector]
	public int  starLevel1;
	
	[HideInInspector]
	public int starLevel2;
	
	[HideInInspector]
	public int starLevel3;
	
	[HideInInspector]
	public int moneyTarget;
	
	[HideInInspector]
	public int happyTarget;
	
	/// <summary>
	/// Seconds of round time used so far; wholeGameTime is the stage's round length.
	/// </summary>
	private float gameTime = 0f;
	private float wholeGameTime;
	
	private bool isCreateNPC = false;
	
	/// <summary>
	/// Interval before the next spawn, drawn from [minTime, maxTime). createNPCTime counts up
	/// toward it.
	/// </summary>
	private float randomCreateTime;
	private float createNPCTime;
	
	private float minTime;
	private float maxTime;
	
	[HideInInspector]
	public bool isPause;
	
	/// <summary>
	/// Static, so one value is shared by every instance and survives scene reloads; it is not
	/// serialized.
	/// </summary>
	[System.NonSerialized]
	public static float gameTimeScale = 1f;
	
	[HideInInspector]
	public bool isTimeUp;
	
	public int stage_level;
	
	private List<string> listNewStoreAcc = new List<string>();
	
	/// <summary>
	/// Set to "dayN-" for levels above 1 so Update shows that day's dialog once, then cleared.
	/// </summary>
	private string dailyDialog = string.Empty;
	
	/// <summary>
	/// Decided once in StartScene; when set, Update takes money away after 60 seconds of play.
	/// </summary>
	private bool haveTheifEvent;
	
	[HideInInspector]
	public bool haveCamera;
	
	[HideInInspector]
	public bool haveScanner;
	
	[HideInInspector]
	public bool haveToy;
	
	[HideInInspector]
	public bool haveComputer;
	
	[HideInInspector]
	public bool haveWallpaper;
	
	[HideInInspector]
	public bool haveCarpet;
	
	[HideInInspector]
	public bool haveAirCon;
	
	[HideInInspector]
	public bool haveAudio;
	
	[HideInInspector]
	public int countItemHappy;
	
	[HideInInspector]
	public int IncreaseBuyChance;
	
	public GameObject cameraObj;
	
	public GameObject scannerObj;
	
	
	public GameObject computerObj;
	
	public Material wallpaperMat;
	public Texture[] wallpaperTex;
	
	public Material carpetMat;
	public Texture[] carpetTex;
	
	public GameObject airConObj;
	
	public GameObject audioObj;
	
	[HideInInspector]
	public bool showCheerPopUp;
	
	/// <summary>
	/// Only index 2 is read here: while it is set, the round clock stops.
	/// </summary>
	[HideInInspector]
	public bool[] activeSkill = new bool[3];
	
	[HideInInspector]
	public bool xmasMoneyBonus;
	
	[HideInInspector]
	public bool xmasHappyBonus;
	
	[HideInInspector]
	public float bonusMoneyEffect;
	
	public GameObject buyPoint;
	public GameObject askPoint;
	
	[HideInInspector]
	public bool showCloseSign;
	
	[HideInInspector]
	public bool getSpecialBonus;
	
	[HideInInspector]
	public bool haveUseItemHeart;
	
	/// <summary>
	/// Starts true; it must still be true when the round is saved for the perfect-day achievement
	/// to be reported.
	/// </summary>
	[HideInInspector]
	public bool isPerfectly = true;
	
	/// <summary>
	/// Clears every queue and point list first, so values saved in the Inspector are dropped and
	/// the lists hold only what this scene's tags provide.
	/// </summary>
	public virtual void Awake () {
		queueAsking.Clear();
		queueBuying.Clear();
		queueDeliver.Clear();
		shelfStandPoint.Clear();
		counterStandPoint.Clear();
		infoStandPoint.Clear();
		deliveryPoint.Clear();
		runPlayingPoint.Clear();
		xmasPoints.Clear();
		 
		listStandPoint = GameObject.FindGameObjectsWithTag("Shelf");
		listPlayPoint = GameObject.FindGameObjectsWithTag("PlayingPoint");
		listXmasPoint = GameObject.FindGameObjectsWithTag("XmasPoint");
		// Exactly one object is expected for each of these tags; FindWithTag returns the first
		// match.
		GameObject counter = GameObject.FindWithTag("Counter");
		GameObject ask = GameObject.FindWithTag("AskInfo");
		GameObject delivery = GameObject.FindWithTag("DeliveryPoint");
		
		deliveryPoint.Add(delivery);
		
		// Each counter and info desk must have five children at CounterChecker/NPCStandPoint1 to
		// NPCStandPoint5, giving five queue slots each.
		counterStandPoint.Add(counter.transform.FindChild("CounterChecker/NPCStandPoint1").gameObject);
		counterStandPoint.Add(counter.transform.FindChild("CounterChecker/NPCStandPoint2").gameObject);
		counterStandPoint.Add(counter.transform.FindChild("CounterChecker/NPCStandPoint3").gameObject);
		counterStandPoint.Add(counter.transform.FindChild("CounterChecker/NPCStandPoint4").gameObject);
		counterStandPoint.Add(counter.transform.FindChild("CounterChecker/NPCStandPoint5").gameObject);
		
		infoStandPoint.Add(ask.transform.FindChild("CounterChecker/NPCStandPoint1").gameObject);
		infoStandPoint.Add(ask.transform.FindChild("CounterChecker/NPCStandPoint2").gameObject);
		infoStandPoint.Add(ask.transform.FindChild("CounterChecker/NPCStandPoint3").gameObject);
		infoStandPoint.Add(ask.transform.FindChild("CounterChecker/NPCStandPoint4").gameObject);
		infoStandPoint.Add(ask.transform.FindChild("CounterChecker/NPCStandPoint5").gameObject);
		
		// Each object tagged Shelf gives its child named StandPoint as the spot where a customer
		// stands.
		for(int i = 0;i < listStandPoint.Length;i++){
			shelfStandPoint.Add(listStandPoint[i].transform.FindChild("StandPoint").gameObject);
		}
		
		for(int i = 0;i < listPlayPoint.Length;i++){
			runPlayingPoint.Add(listPlayPoint[i]);
		}
		
		for(int i = 0;i < listXmasPoint.Length;i++){
			xmasPoints.Add(listXmasPoint[i]);
		}
	}

	/// <summary>
	/// The listeners are found by GameObject name and must exist in the scene. LoadData runs first
	/// because LoadStageConfig and CheckHaveNewStoreAccessory read its loaded configs.
	/// </summary>
	public virtual void Start () {
		dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
		guiGameControl = (GuiGameControl)GameObject.Find("UI_Game_Root").GetComponent(typeof(GuiGameControl));
		leaderboard = (Leaderboard)GameObject.Find("LeaderboardListener").GetComponent(typeof(Leaderboard));
		facebookUtil = (FacebookUtil)GameObject.Find("FacebookListener").GetComponent(typeof(FacebookUtil));
		acheivement = (AchievementManager)GameObject.Find("AchievementListener").GetComponent(typeof(AchievementManager));
		dataManager.LoadData();
		
		LoadStageConfig();
		CheckHaveNewStoreAccessory();
		
		StartCoroutine(StartScene());
	}
	
	/// <summary>
	/// Waits for the curtain animation to finish, then spawns the first NPC right away without
	/// waiting out a spawn interval.
	/// </summary>
	public virtual IEnumerator StartScene () {
		yield return StartCoroutine(guiGameControl.MoveCurtain(1));
		if(npcTutorial.ToLower() == "boy1")
			StartCoroutine(CreateNPC(npcTutorial.ToLower()));
		else
			StartCoroutine(CreateNPC(RandomNPC().ToLower()));
		
		// The first interval is drawn only after the stage config has set minTime and maxTime.
		randomCreateTime = UnityEngine.Random.Range(minTime,maxTime);
		
		if(PlayerPrefs.GetInt("SelectedLevel") > 1)
			dailyDialog = "day"+PlayerPrefs.GetInt("SelectedLevel")+"-";
		
		// Owning the camera accessory rules out the money-loss event.
		if(!haveCamera)
			RandomTheifEvent();
		
		yield break;
	}
	
	/// <summary>
	/// Range(0,100) gives 0 to 99, so values 0 to 9 set the event: a 10% chance.
	/// </summary>
	public virtual void RandomTheifEvent () {
		int rand = UnityEngine.Random.Range(0,100);
		if(rand < 10)
			haveTheifEvent = true;
	}
	
	/// <summary>
	/// Applies owned store accessories. The shared materials are first reset to texture 0, so only
	/// owned items change their look.
	/// </summary>
	public virtual void CheckHaveNewStoreAccessory () {
		ShopProfile shopProfile = dataManager.shopProfile;
		
		wallpaperMat.mainTexture =wallpaperTex[0];
		carpetMat.mainTexture = carpetTex[0];
		
		for(int i = 0; i < shopProfile.storeAccessories.Count ;i++){
			StoreAccessories storeAccessories = shopProfile.storeAccessories[i];
			// An owned item whose intro has not been shown is queued for its dialog and marked as
			// shown. The SaveData call at the end stores that flag, so the dialog appears once.
			if(storeAccessories.HasItem == 1){
				if(storeAccessories.HasTutorial == 0){
					listNewStoreAcc.Add(storeAccessories.id);
					storeAccessories.HasTutorial = 1;
				}
				switch(storeAccessories.id.ToLower()) {
					case "camera":
						haveCamera = true;
						cameraObj.SetActiveRecursively(true);
						break;
					case "scanner":
						haveScanner = true;
						scannerObj.SetActiveRecursively(true);
						break;
					case "toy":
						haveToy = true;
						break;
					case "computer":
						haveComputer = true;
						computerObj.SetActiveRecursively(true);
						break;
					case "wallpaper":
						haveWallpaper = true;
						// Owning wallpaper sets the buy-chance bonus to a fixed 5 and switches to
						// the second wallpaper texture.
						IncreaseBuyChance = 5;
						wallpaperMat.mainTexture = wallpaperTex[1];
						break;
					case "aircondition":
						haveAirCon = true;
						// Happiness from items adds up across the air conditioner and the music
						// box, using each item's Happy value from the item config.
						countItemHappy = countItemHappy + GetStat("aircondition");
						airConObj.SetActiveRecursively(true);
						break;
					case "musicbox":
						haveAudio = true;
						countItemHappy = countItemHappy + GetStat("musicbox");
						audioObj.SetActiveRecursively(true);
						break;
					default:
						break;
				}
			}
		}
		dataManager.SaveData();
	}
	
	/// <summary>
	/// Returns the Happy value of the first config item whose id matches exactly, or 0 when none
	/// matches. The comparison is case sensitive.
	/// </summary>
	public virtual int GetStat (string id) {
		ItemConfig itemConfig = dataManager.itemConfig;
		foreach(Item item in itemConfig.Items){
			if(item.id == id)
				return item.Happy;
		}
		return 0;
	}
	
	/// <summary>
	/// Removes only the first matching entry; an NPC not in the queue leaves it unchanged. The two
	/// methods below work the same way on their own queues.
	/// </summary>
	public virtual void LeaveByAsking (GameObject npc) {
		for(int i = 0; i < this.queueAsking.Count;i++){
			if(this.queueAsking[i] == npc){
				this.queueAsking.RemoveAt(i);
				break;
			}
		}
	}
	
	public virtual void LeaveByBuying (GameObject npc) {
		for(int i = 0; i < this.queueBuying.Count;i++){
			if(this.queueBuying[i] == npc){
				this.queueBuying.RemoveAt(i);
				break;
			}
		}
	}
	
	public virtual void LeaveByDelivery (GameObject npc) {
		for(int i = 0; i < this.queueDeliver.Count;i++){
			if(this.queueDeliver[i] == npc){
				this.queueDeliver.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Expects a lowercase name. When the stage's tutorial matches, the base name is first swapped
	/// for a tutorial variant (for example "kid" becomes "kid1"), and that NPC gets a tutorial
	/// npcName.
	/// </summary>
	public virtual IEnumerator CreateNPC(string name) {
		
		isCreateNPC = true;
		GameObject npc = null;
		if(name == "deliverman" && npcTutorial.ToLower() == "deliverman1")
			name = "deliverman1";
		if(name == "sitting" && npcTutorial.ToLower() == "sitting1")
			name = "sitting1";
		if(name == "young" && npcTutorial.ToLower() == "talking1")
			name = "young1";
		if(name == "youngmother" && npcTutorial.ToLower() == "crying1")
			name = "youngmother1";
		if(name == "kid" && npcTutorial.ToLower() == "kid1")
			name = "kid1";
		// Both "santamoney" and "santaheart" get "1" appended, which matches the santamoney1 and
		// santaheart1 cases.
		if(name.IndexOf("santa") != -1 && npcTutorial.ToLower() == "santa1")
			name = name+"1";
		switch (name) {
			case "boy" :
				npc = (GameObject)Instantiate(npcBoy,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "girl" :
				npc = (GameObject)Instantiate(npcGirl,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
					countNPCInScene++;
				break;
			case "studentgirl" :
				npc = (GameObject)Instantiate(npcSdtGirl,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "studentboy" :
				npc = (GameObject)Instantiate(npcSdtBoy,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "businessman" :
				npc = (GameObject)Instantiate(npcBizMan,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "housewife" :
				npc = (GameObject)Instantiate(npcHouseWife,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "grandma" :
				npc = (GameObject)Instantiate(npcGrandMa,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "uniboy" :
				npc = (GameObject)Instantiate(npcUniBoy,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;	
			case "unigirl" :
				npc = (GameObject)Instantiate(npcUniGirl,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				countNPCInScene++;
				break;
			case "youngmother" :
				npc = (GameObject)Instantiate(npcYngMom,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				countNPCInScene++;
				break;
			case "young" :
				npc = (GameObject)Instantiate(npcYoung,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				countNPCInScene++;
				break;
			case "sitting" :
				npc = (GameObject)Instantiate(npcSitting,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				countNPCInScene++;
				break;
			case "kid" :
				npc = (GameObject)Instantiate(npcKid,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				countNPCInScene++;
				break;
			case "deliverman" :
				npc = (GameObject)Instantiate(npcDelivery,spawnNpcDeliverPoint.position,spawnNpcDeliverPoint.rotation);
				countNPCInScene++;
				break;
			// The santa prefab serves both kinds, so npcName records whether it is the money or
			// the heart version.
			case "santamoney" :
			case "santaheart" :
				npc = (GameObject)Instantiate(npcSanta,spawnNpcDeliverPoint.position,spawnNpcDeliverPoint.rotation);
				countNPCInScene++;
				NPCControl npcControl = (NPCControl)npc.GetComponent(typeof(NPCControl));
				npcControl.npcName = name;
				break;
			case "boy1" :
				npc = (GameObject)Instantiate(npcBoy,spawnNpcNormalPoint.position,spawnNpcNormalPoint.rotation);
				NPCControl firstBoy = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstBoy.npcName = "tutorial1";
				countNPCInScene++;
				break;	
			case "deliverman1" :
				npc = (GameObject)Instantiate(npcDelivery,spawnNpcDeliverPoint.position,spawnNpcDeliverPoint.rotation);
				NPCControl firstDelivery = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstDelivery.npcName = "delivery_tutorial";
				countNPCInScene++;
				break;	
			case "sitting1" :
				npc = (GameObject)Instantiate(npcSitting,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				NPCControl firstSitting = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstSitting.npcName = "sitting_tutorial";
				countNPCInScene++;
				break;		
			case "young1" :
				npc = (GameObject)Instantiate(npcYoung,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				NPCControl firstTalking = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstTalking.npcName = "talking_tutorial";
				countNPCInScene++;
				break;	
			case "youngmother1" :
				npc = (GameObject)Instantiate(npcYngMom,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				NPCControl firstCrying = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstCrying.npcName = "crying_tutorial";
				countNPCInScene++;
				break;	
			case "kid1" :
				npc = (GameObject)Instantiate(npcKid,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				NPCControl firstKid = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstKid.npcName = "kid_tutorial";
				countNPCInScene++;
				break;	
			// Tutorial santas spawn at the disturbing-NPC point, while regular santas use the
			// delivery point.
			case "santamoney1" :
			case "santaheart1" :
				npc = (GameObject)Instantiate(npcSanta,spawnNpcDisturbPoint.position,spawnNpcDisturbPoint.rotation);
				NPCControl firstSanta = (NPCControl)npc.GetComponent(typeof(NPCControl));
				firstSanta.npcName = name+"_tutorial";
				countNPCInScene++;
				break;
		}
		// Counted even when no case matches and nothing is spawned, so countNPC can run ahead of
		// the NPCs actually created.
		countNPC++;
		// isCreateNPC stays true for one frame, until this coroutine resumes.
		yield return null;
		isCreateNPC = false;
	}
	
	/// <summary>
	/// Draws a type name to spawn. Example with 3 normal and 2 disturbing types after 5 spawns:
	/// rand = r % 5; values 0 to 2 pick a normal type, while 3 and 4 become disturbing index 0 and
	/// 1, and that entry is removed so it cannot be drawn again.
	/// </summary>
	public virtual string RandomNPC () {
		int rand = 0;
		string name = null;
		if(listNPCDisturb.Count > 0 && countNPC >= 5){
			rand = UnityEngine.Random.Range(0,100) % (listNPCNormal.Count+listNPCDisturb.Count);
			if(rand+1 > listNPCNormal.Count){
				rand = rand - listNPCNormal.Count;
				name = listNPCDisturb[rand];
				listNPCDisturb.RemoveAt(rand);
			}else{
				name = listNPCNormal[rand];
			}	
		}else{
			rand = UnityEngine.Random.Range(0,100) % listNPCNormal.Count;
			name = listNPCNormal[rand];
		}
		
		return name;
	}
	
	/// <summary>
	/// Draws and removes one disturbing type. Update calls this only while the list is not empty.
	/// </summary>
	public virtual string RandomDisturbNPC () {
		int rand = 0;
		string name = null;
		rand = UnityEngine.Random.Range(0,100) % listNPCDisturb.Count;
		name = listNPCDisturb[rand];
		listNPCDisturb.RemoveAt(rand);
		return name;
	}
	
	
	public virtual void Update () {
		// While round time remains, this branch runs the clock, spawning and the money-loss event;
		// otherwise it waits for the store to empty.
		if(wholeGameTime - gameTime > 0){	
			// The clock stops during the tutorial and while skill 2 is active.
			if(!haveTutorial && !activeSkill[2])
				gameTime = gameTime + Time.deltaTime;
			
			// The close sign turns on in the last 10 seconds of the round.
			if(wholeGameTime - 10 <= gameTime)
				if(!showCloseSign)
					showCloseSign = true;
			
			// Below the NPC limit, any type may spawn. At the limit, only disturbing types keep
			// spawning, as long as non-disturbing NPCs number no more than maximumNPC.
			if(countNPCInScene < maximumNPC && !haveTutorial){
				// The spawn timer only counts up in frames where one of these branches applies, so
				// it pauses while the store is full.
				if(createNPCTime > randomCreateTime){
					createNPCTime = 0;
					randomCreateTime = UnityEngine.Random.Range(minTime,maxTime);
					StartCoroutine(CreateNPC(RandomNPC().ToLower()));
				}else{
					createNPCTime = createNPCTime + Time.deltaTime;
				}
			}else if(listNPCDisturb.Count > 0 && (!haveTutorial) && (countNPCInScene-disturbNPCInScene) < maximumNPC+1){
				if(createNPCTime > randomCreateTime){
					createNPCTime = 0;
					randomCreateTime = UnityEngine.Random.Range(minTime,maxTime);
					StartCoroutine(CreateNPC(RandomDisturbNPC().ToLower()));
				}else{
					createNPCTime = createNPCTime + Time.deltaTime;
				}
			}
			// Fires once, after 60 seconds of play time. It takes 20% of the money target, for
			// example 100 when moneyTarget is 500. The dialog is skipped if another dialog is
			// open, but the money is still taken.
			if(gameTime >= 60)
				if(haveTheifEvent){
					haveTheifEvent = false;
					totalMoney = (int)(totalMoney - (moneyTarget*0.2f));
					if(!guiGameControl.dialogPanel.active){
						guiGameControl.dialogID = "theif_event";
						guiGameControl.countingDialog = 0;
						guiGameControl.SetCharacterPicture(guiGameControl.dialogID+""+(guiGameControl.countingDialog+1)); 
						guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID+""+(guiGameControl.countingDialog+1));
						guiGameControl.dialogPanel.SetActiveRecursively(true);
					}
				}
		}else{
			if(!isTimeUp){
				// The round ends only when no NPCs remain. Example score: happy 40 and money 1234
				// give 1234/10 = 123 in integer math, then 40*123 = 4920, then 4920/5 = 984.
				if(countNPCInScene == 0){
					isTimeUp = true;
					totalScore = (totalHappy*(totalMoney/10))/5;
					SaveLevelProfile();
				}
			}
		}
		
		// At most one dialog opens per frame and only when the panel is closed. New-accessory
		// intros go first in list order, then the daily dialog.
		if(!guiGameControl.dialogPanel.active){
			if(listNewStoreAcc.Count > 0){
				guiGameControl.dialogID = listNewStoreAcc[0];
				guiGameControl.countingDialog = 0;
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID+""+(guiGameControl.countingDialog+1)); 
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID+""+(guiGameControl.countingDialog+1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
				listNewStoreAcc.RemoveAt(0);
			}else if(dailyDialog == "day"+PlayerPrefs.GetInt("SelectedLevel")+"-"){
				guiGameControl.dialogID = dailyDialog;
				guiGameControl.countingDialog = 0;
				guiGameControl.SetCharacterPicture(guiGameControl.dialogID+""+(guiGameControl.countingDialog+1)); 
				guiGameControl.dialogLabel.text = TextManager.GetText(guiGameControl.dialogID+""+(guiGameControl.countingDialog+1));
				guiGameControl.dialogPanel.SetActiveRecursively(true);
				dailyDialog = string.Empty;
			}
		}
		
		// Money and happiness are clamped at zero after all changes made this frame.
		if(totalMoney < 0)
			totalMoney = 0;
			
		if(totalHappy < 0)
			totalHappy = 0;
		
	}
	
	/// <summary>
	/// Takes the last entry whose Level equals the selected level; one must exist, since its fields
	/// are read right after the loop.
	/// </summary>
	public virtual void LoadStageConfig () {
		NpcStageConfig npcStageConfig = dataManager.npcStageConfig;
		StageConfig stageConfig = null;
		for(int i = 0; i < npcStageConfig.stageLevel.Count ;i++){
			if(npcStageConfig.stageLevel[i].Level == PlayerPrefs.GetInt("SelectedLevel")){
				stageConfig = npcStageConfig.stageLevel[i];
			}
		}
		wholeGameTime = stageConfig.GameTime;
		maximumNPC = stageConfig.MaximumNPC;
		// Only the "boy1" tutorial sets haveTutorial, which stops the clock and automatic
		// spawning. Other tutorial names only change which variant CreateNPC creates.
		if(stageConfig.Tutorial.ToLower() == "boy1")
			haveTutorial = true;
		npcTutorial = stageConfig.Tutorial.ToLower();
		minTime = stageConfig.createTime.Minimum;
		maxTime = stageConfig.createTime.Maximum;
		
		starLevel1 = stageConfig.Star.Level1;
		starLevel2 = stageConfig.Star.Level2;
		starLevel3 = stageConfig.Star.Level3;
		
		moneyTarget = stageConfig.stageTarget.Money;
		happyTarget = stageConfig.stageTarget.Happy;
		
		// Each flag equal to 1 enables a type. Santa is 1 for the money version and 2 for the
		// heart version, so at most one santa is added.
		NPCNormal npcNormal = stageConfig.npcNormal;
		NPCDisturb npcDisturb = stageConfig.npcDisturb;
		if(npcNormal.Boy == 1)
			listNPCNormal.Add("Boy");
		if(npcNormal.Girl == 1)
			listNPCNormal.Add("Girl");
		if(npcNormal.StudentBoy == 1)
			listNPCNormal.Add("StudentBoy");
		if(npcNormal.StudentGirl == 1)
			listNPCNormal.Add("StudentGirl");
		if(npcNormal.BusinessMan == 1)
			listNPCNormal.Add("BusinessMan");
		if(npcNormal.HouseWife == 1)
			listNPCNormal.Add("HouseWife");
		if(npcNormal.GrandMa == 1)
			listNPCNormal.Add("GrandMa");
		if(npcNormal.UniBoy == 1)
			listNPCNormal.Add("UniBoy");
		if(npcNormal.UniGirl == 1)
			listNPCNormal.Add("UniGirl");
		if(npcDisturb.DeliverMan == 1)
			listNPCDisturb.Add("DeliverMan");
		if(npcDisturb.Crying == 1)
			listNPCDisturb.Add("YoungMother");
		if(npcDisturb.Talking == 1)
			listNPCDisturb.Add("Young");
		if(npcDisturb.Sitting == 1)
			listNPCDisturb.Add("Sitting");
		if(npcDisturb.Kid == 1)
			listNPCDisturb.Add("Kid");
		if(npcDisturb.Santa == 1)
			listNPCDisturb.Add("SantaMoney");
		if(npcDisturb.Santa == 2)
			listNPCDisturb.Add("SantaHeart");
	}
	
	/// <summary>
	/// Index is the selected level minus 1, and that level's entry must exist in levelList. Stars
	/// come from totalHappy: below Level1 gives 0, below Level2 gives 1, below Level3 gives 2,
	/// otherwise 3.
	/// </summary>
	public virtual void SaveLevelProfile () {
		int index = 0;
		index = PlayerPrefs.GetInt("SelectedLevel") -1;
		int star = 0;
		
		if(totalHappy < starLevel1)
			star = 0;
		if(totalHappy >= starLevel1 && totalHappy < starLevel2)
			star = 1;
		if(totalHappy >= starLevel2 && totalHappy < starLevel3)
			star = 2;
		if(totalHappy >= starLevel3)
			star = 3;
		
		
		// Counts finishes below the two-star threshold. On the third one the cheer popup is
		// flagged and the counter restarts at zero.
		if(totalHappy < starLevel2){
			int lowScore = dataManager.player.profile[0].CountingLowScore;
			lowScore++;
			if(lowScore >= 3){
				showCheerPopUp = true;
				lowScore = 0;
				dataManager.player.profile[0].ShowCheerPopUp = 1;
				dataManager.SaveData();
			}
				
			dataManager.player.profile[0].CountingLowScore = lowScore;
			dataManager.SaveData();
		}
		
		// Keeps the best score. A score that is not a new best and is at most starLevel2 also
		// flags the cheer popup.
		if(totalScore > dataManager.levelProfile.levelList[index].Score){
			dataManager.levelProfile.levelList[index].Score = totalScore;
		}else if(totalScore <= starLevel2){
			showCheerPopUp = true;
			dataManager.player.profile[0].ShowCheerPopUp = 1;
			dataManager.SaveData();
		}
		
		// Stars only ever go up for a level.
		if(star > dataManager.levelProfile.levelList[index].Star){
			dataManager.levelProfile.levelList[index].Star = star;
		}
		int ll = dataManager.levelProfile.levelList.Count;
		// Unlocks the next level when the latest unlocked level (list count equals selected level)
		// gets at least one star and is not the fifth of its group. ll is the count before any
		// level is added.
		if(PlayerPrefs.GetInt("SelectedLevel")%5 != 0 && PlayerPrefs.GetInt("SelectedLevel") == ll && star >= 1){
			Level nextLevel = new Level(PlayerPrefs.GetInt("SelectedLevel")+1,0,0,"true");
			dataManager.levelProfile.levelList.Add(nextLevel);
		}

		// When the list length is a multiple of 5, the total of all stars must reach the unlock
		// value of week ll/5. For example, 10 levels need weeks[2].Unlock to add level 11.
		if(ll%5 == 0){
			int totalStar = 0;
			foreach(Level l in dataManager.levelProfile.levelList){
				totalStar = totalStar + l.Star;
			}
			if(dataManager.levelNameConfig.weeks.Count > (ll/5))
				if(totalStar >= dataManager.levelNameConfig.weeks[(ll/5)].Unlock){
					Level nextWeek = new Level(ll+1,0,0,"true");
					dataManager.levelProfile.levelList.Add(nextWeek);
				}
		}
			
		
		// Bonus payout: 1, 2 or 3 stars pay 5%, 10% or 15% of the round's money, plus 5% for a
		// special bonus, which is used up here. Example: money 1000 with 2 stars and the special
		// bonus gives 0.15, which pays 150.
		float multiple = 0;
		var select = star;
		if(select == 1){
			multiple = 0.05f;
		}else if(select == 2){
			multiple = 0.1f;
		}else if(select == 3){
			multiple = 0.15f;
		}else{
			multiple = 0f;
		}
		
		if(getSpecialBonus){
			getSpecialBonus = false;
			multiple = multiple + 0.05f;
		}
		
		addMoney = (int)(totalMoney*multiple);
		dataManager.shopProfile.myMoney = dataManager.shopProfile.myMoney + addMoney;
		// All of the round's happiness is added to the profile, not only a share.
		dataManager.shopProfile.myHappy = dataManager.shopProfile.myHappy + totalHappy;
		 
		dataManager.SaveProfile();
		
		// The value submitted is the sum of the Score of every level, sent only when online and
		// logged in through Facebook.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			int newstar = 0;
			foreach(Level l in dataManager.levelProfile.levelList){
				newstar = newstar + l.Score;
			}
			if(PlayerPrefs.GetInt("LogInFB") == 1)
				StartCoroutine(leaderboard.SubmitScore(facebookUtil.meId,facebookUtil.meName,newstar));
		}
		
		// Achievements are reported only when online, and each only if not already unlocked. The
		// three happiness ones use the profile total after this round was added.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			if(PlayerPrefs.GetInt("SelectedLevel") == 1 && !acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.firstday"))
				acheivement.ReportAchievement("th.co.dralano.bookstoredash.firstday",100);
			if(isPerfectly){
				if(!acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.perfectday"))
					acheivement.ReportAchievement("th.co.dralano.bookstoredash.perfectday",100);
			}
			if(dataManager.shopProfile.myHappy >= 1000)
				if(!acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.beginner"))
					acheivement.ReportAchievement("th.co.dralano.bookstoredash.beginner",100);
			if(dataManager.shopProfile.myHappy >= 5000)
				if(!acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.master"))
					acheivement.ReportAchievement("th.co.dralano.bookstoredash.master",100);
			if(dataManager.shopProfile.myHappy >= 10000)
				if(!acheivement.isAchievementUnlock("th.co.dralano.bookstoredash.legend"))
					acheivement.ReportAchievement("th.co.dralano.bookstoredash.legend",100);
		}
		
	}
	
	/// <summary>
	/// Seconds left in the round; it reaches zero or below once the clock has run out.
	/// </summary>
	public virtual float GetTime () {
		return wholeGameTime-gameTime;
	}
	
	/// <summary>
	/// Fraction of the round used, from 0 to 1; for example 45 of 180 seconds gives 0.25.
	/// </summary>
	public virtual float GetGameTime () {
		float time = 0;
		time = gameTime/wholeGameTime;
		return time;
	}
	
}
