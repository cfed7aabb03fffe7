/*
 * Moves and animates the player character as it serves customers at a counter, an info desk, a
 * delivery point and at customers around the floor. A tap is raycast into the scene, and the tag
 * of the collider hit decides whether the character just walks there or walks there and runs a
 * timed serve step. Start reads the saved profile and shop purchases to set the serve times and to
 * spawn worn equipment. LateUpdate turns input and the playerState and clearState strings into
 * coroutines. The serve coroutines take customers from GameManager queues and set flags on each
 * customer's NPCControl. When time runs out the object disables itself, and OnDisable destroys it
 * along with its equipment.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PlayerControl : CharacterBehaviour
{
	public Material tidaMat;
	/// <summary>
	/// tidaMat shows tidaTex[1] by default, or tidaTex[0] when Start finds active Body equipment.
	/// </summary>
	public Texture[] tidaTex;
	public GameManager gameManager;
	public Vector3 destinationPos;
	/// <summary>
	/// Serve durations in seconds, each used by a WaitForSeconds in a serve step. GetPlayerStat
	/// lowers them by player stats, then Start's accessory loop halves some of them.
	/// timeClearDelivery is changed by neither.
	/// </summary>
	public float timeClearCounter;
	public float timeClearShelf;
	public float timeClearAskInfo;
	public float timeClearDelivery;
	public float timeClearCrying;
	public float timeClearSitting;
	public float timeClearRunning;
	public float timeClearTalking;
	public float timeToClear;
	public NpcStandPoint getNPCStand;
	private float idleTime;
	private bool haveToy;
	private bool playerCanControl;
	private DataManager dataManager;
	private LevelProfile levelProfile;
	private ShopProfile shopProfile;
	private PlayerProfile playerProfile;
	private GameObject npc;
	private NPCControl npcCon;
	private GameObject cashier;
	private Transform door;
	private Transform trans;
	private bool isGameEnd;
	private bool isClearing;
	/// <summary>
	/// Holds the state name last passed to PlayAnimation. LateUpdate also reads it as a signal:
	/// "on_askinfo" and "on_counter" restart the desk and counter coroutines.
	/// </summary>
	private string playerState;
	/// <summary>
	/// Names the serve step in progress. isCanWalk, LateUpdate and PlayerMoveWhileClearing use it
	/// to decide which taps are accepted and how they are handled.
	/// </summary>
	private string clearState;
	private Animation anim;
	public GameObject[] bodyItems;
	public GameObject[] shoesItems;
	public GameObject[] headItems;
	public GameObject[] accItems;
	public ActiveTouchScreen activeTouchScreen;
	private AudioSource source;
	public AudioClip cashierSound;
	public AudioClip solveSound;
	private GameObject[] equipment;
	private bool isOnCounter;
	private bool isOnCashier;

	public PlayerControl()
	{
		playerCanControl = true;
		playerState = "none";
		clearState = "none";
		// Slot 0 holds the head item, 1 body, 2 shoes and 3 accessory. Start fills the slots and
		// OnDisable destroys their contents.
		equipment = new GameObject[4];
	}

	public virtual void Start()
	{
		source = (AudioSource)gameObject.GetComponent(typeof(AudioSource));
		anim = animation;
		anim["stand2"].wrapMode = WrapMode.Loop;
		anim["RunEdit"].wrapMode = WrapMode.Loop;
		anim["RunCatch"].wrapMode = WrapMode.Loop;
		// ClampForever holds the last frame of the box opening during the delivery wait.
		anim["openBox1"].wrapMode = WrapMode.ClampForever;
		gameManager = (GameManager)GameObject.Find("GameManager").GetComponent(typeof(GameManager));
		dataManager = (DataManager)GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
		// Both loads run before shopProfile and player are read from the DataManager.
		dataManager.LoadProfile();
		dataManager.LoadConfig();
		shopProfile = dataManager.shopProfile;
		playerProfile = dataManager.player;
		cashier = GameObject.Find("Cashier");
		door = GameObject.Find("Sensor").transform;
		trans = transform;
		// Stats are applied before the accessory halving. The 0.5 s floor is therefore set first:
		// a counter time clamped to 0.5 becomes 0.25 with a scanner.
		GetPlayerStat();
		tidaMat.mainTexture = tidaTex[1];
		int a = 0;
		while (a < shopProfile.storeAccessories.Count)
		{
			// Only owned accessories count. A camera matches but changes nothing here.
			if (shopProfile.storeAccessories[a].HasItem == 1)
			{
				if (shopProfile.storeAccessories[a].id == "camera")
				{
				}
				else
				{
					if (shopProfile.storeAccessories[a].id == "scanner")
					{
						timeClearCounter /= 2f;
						// The cashier clip then plays twice as fast, just as the counter wait
						// becomes half as long.
						cashier.animation["Cashier"].speed = cashier.animation["Cashier"].speed * 2;
					}
					else
					{
						if (shopProfile.storeAccessories[a].id == "toy")
						{
							timeClearCrying /= 2f;
							haveToy = true;
						}
						else
						{
							if (shopProfile.storeAccessories[a].id == "computer")
							{
								timeClearAskInfo /= 2f;
							}
						}
					}
				}
			}
			a++;
		}
		a = 0;
		while (a < shopProfile.equipments.Count)
		{
			if (shopProfile.equipments[a].Type == "Head" && shopProfile.equipments[a].Status == 1)
			{
				// The id minus its prefix is read as a one-based number, so "Hat3" becomes 3 and
				// spawns headItems[2]. The other three types follow the same scheme.
				string text = shopProfile.equipments[a].id;
				text = text.Replace("Hat", string.Empty);
				int index = UnityScript.Lang.UnityBuiltins.parseInt(text);
				equipment[0] = (GameObject)Instantiate(headItems[index - 1]);
			}
			if (shopProfile.equipments[a].Type == "Body" && shopProfile.equipments[a].Status == 1)
			{
				string text = shopProfile.equipments[a].id;
				text = text.Replace("Body", string.Empty);
				int index = UnityScript.Lang.UnityBuiltins.parseInt(text);
				equipment[1] = (GameObject)Instantiate(bodyItems[index - 1]);
				// Body equipment also switches the character material to tidaTex[0].
				tidaMat.mainTexture = tidaTex[0];
			}
			if (shopProfile.equipments[a].Type == "Shoes" && shopProfile.equipments[a].Status == 1)
			{
				string text = shopProfile.equipments[a].id;
				text = text.Replace("Shoes", string.Empty);
				int index = UnityScript.Lang.UnityBuiltins.parseInt(text);
				equipment[2] = (GameObject)Instantiate(shoesItems[index - 1]);
			}
			if (shopProfile.equipments[a].Type == "Acc" && shopProfile.equipments[a].Status == 1)
			{
				string text = shopProfile.equipments[a].id;
				text = text.Replace("Acc", string.Empty);
				int index = UnityScript.Lang.UnityBuiltins.parseInt(text);
				equipment[3] = (GameObject)Instantiate(accItems[index - 1]);
			}
			a++;
		}
	}

	public virtual void GetPlayerStat()
	{
		// Each stat adds its value plus its level, minus one, so base values of 1 and 1 change
		// nothing. For example, Speed 2 with LevelSpeed 2 adds 3.
		charSetting.Speed = charSetting.Speed + (playerProfile.profile[0].Speed + playerProfile.profile[0].LevelSpeed - 1);
		// Solve drives the four floor-customer times and Serve drives the three station times. For
		// example, Solve 2 with LevelSolve 3 gives 4 × 0.3 = 1.2 s off each time.
		timeClearCrying = timeClearCrying - 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearRunning = timeClearRunning - 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearSitting = timeClearSitting - 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearTalking = timeClearTalking - 0.3f * (playerProfile.profile[0].Solve + playerProfile.profile[0].LevelSolve - 1);
		timeClearCounter = timeClearCounter - 0.3f * (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe - 1);
		timeClearShelf = timeClearShelf - 0.3f * (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe - 1);
		timeClearAskInfo = timeClearAskInfo - 0.3f * (playerProfile.profile[0].Serve + playerProfile.profile[0].LevelServe - 1);
		// Money 3 plus LevelMoney 2 gives 0.05 × 4 = 0.2, a fifth more pay from each customer.
		gameManager.bonusMoneyEffect = 0.05f * (playerProfile.profile[0].Money + playerProfile.profile[0].LevelMoney - 1);
		// Only timeClearCrying is checked. If it drops below 0.5, all four solve-driven times are
		// set to 0.5 together, even any still above it. The Serve group below works the same way,
		// keyed on timeClearCounter.
		if (!(timeClearCrying >= 0.5f))
		{
			timeClearCrying = 0.5f;
			timeClearRunning = 0.5f;
			timeClearSitting = 0.5f;
			timeClearTalking = 0.5f;
		}
		if (!(timeClearCounter >= 0.5f))
		{
			timeClearCounter = 0.5f;
			timeClearShelf = 0.5f;
			timeClearAskInfo = 0.5f;
		}
	}

	public virtual void LateUpdate()
	{
		if (gameObject.active)
		{
			// Mouse button 0 also catches touch taps. playerCanControl is false during delivery,
			// playing and floor-customer steps, so no new move can interrupt them.
			if (Input.GetMouseButtonDown(0) && playerCanControl && !gameManager.isPause && !gameManager.isTimeUp && isCanWalk((Vector2)Input.mousePosition))
			{
				// While serving at the desk or counter, the tap goes through
				// PlayerMoveWhileClearing, so a tap on the same station leaves the serve running.
				// Otherwise every coroutine is stopped first, so an ongoing walk or serve is
				// replaced by the new move.
				if (clearState != "clear_askinfo" && clearState != "clear_buybook")
				{
					StopAllCoroutines();
					StartCoroutine(PlayerMove((Vector2)Input.mousePosition));
				}
				else
				{
					PlayerMoveWhileClearing((Vector2)Input.mousePosition);
				}
			}
			// The sensor is hit every frame while the player is within 5 units of it.
			if (!((door.position - trans.position).magnitude >= 5f))
			{
				DoorSensor doorSensor = (DoorSensor)door.GetComponent(typeof(DoorSensor));
				doorSensor.GetHit();
			}
			if (playerState == "on_askinfo")
			{
				// ClearAskInfo sets "on_askinfo" when the queue is empty or has just emptied.
				// Renaming it here both prevents a double start and lets ClearAskInfo's
				// PlayAnimation see a change again. With no one waiting, the desk is therefore
				// re-checked every frame.
				playerState = "_on_askinfo";
				StartCoroutine_Auto(ClearAskInfo());
			}
			if (playerState == "on_counter")
			{
				playerState = "_on_counter";
				StartCoroutine_Auto(ClearBuyBook());
			}
			if (!isGameEnd && gameManager.isTimeUp)
			{
				// The flag makes this run once. Deactivation triggers OnDisable, which destroys
				// the player.
				isGameEnd = true;
				gameObject.SetActiveRecursively(false);
			}
		}
	}

	public virtual bool isCanWalk(Vector2 fingerPos)
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(fingerPos);
		RaycastHit raycastHit = default(RaycastHit);
		// 512 is 1 << 9, so the inverted mask hits every layer except layer 9. PlayerMove and
		// PlayerMoveWhileClearing use the same mask.
		int num = 512;
		num = ~num;
		bool result = false;
		if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, num))
		{
			if (raycastHit.collider.tag == "Floor")
			{
				result = true;
			}
			else
			{
				// Station and customer tags are accepted only when idle or serving at the desk or
				// counter. During shelf, crying, sitting, talking, delivery or playing steps, only
				// floor taps pass.
				if (raycastHit.collider.tag == "Counter" || raycastHit.collider.tag == "AskInfo" || raycastHit.collider.tag == "DeliveryPoint" || raycastHit.collider.tag == "StandPoint" || raycastHit.collider.tag == "PlayingPoint")
				{
					if (clearState == "none" || clearState == "clear_buybook" || clearState == "clear_askinfo")
					{
						result = true;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// This repeats isCanWalk's raycast, then runs the branch for the tag hit. Station branches are
	/// skipped while isClearing is set.
	/// </summary>
	public virtual IEnumerator PlayerMove(Vector2 inputPosition)
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(inputPosition);
		RaycastHit raycastHit = default(RaycastHit);
		int num = 512;
		num = ~num;
		if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, num))
		{
			StandPointControl standPointControl = null;
			if (raycastHit.collider.tag == "Floor")
			{
				activeTouchScreen.SetActive(raycastHit.point);
				// Only a floor tap cancels a running desk or counter serve through CancelClear.
				CancelClear();
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				yield return StartCoroutine_Auto(StopCharacterMoveTo());
				yield return StartCoroutine_Auto(CharacterMoveTo(raycastHit.collider.gameObject, gameObject, raycastHit.point, false));
				PlayAnimation("idle", "stand2");
			}
			if (raycastHit.collider.tag == "Counter" && !isClearing)
			{
				// The tap marker goes to the station's own x and z at ground height, not to the
				// hit point.
				activeTouchScreen.SetActive(new Vector3(raycastHit.transform.position.x, 0f, raycastHit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				standPointControl = (StandPointControl)raycastHit.collider.GetComponent(typeof(StandPointControl));
				PlayerGetDestination(standPointControl.standPlayerPoint);
				yield return StartCoroutine_Auto(StopCharacterMoveTo());
				yield return StartCoroutine_Auto(CharacterMoveTo(standPointControl.standPlayerPoint, gameObject, Vector3.zero, true));
				// Started by name so that CancelClear's StopCoroutine("ClearBuyBook") can stop it.
				// In Unity, stopping by string only affects coroutines started by string.
				StartCoroutine("ClearBuyBook");
			}
			if (raycastHit.collider.tag == "AskInfo" && !isClearing)
			{
				activeTouchScreen.SetActive(new Vector3(raycastHit.transform.position.x, 0f, raycastHit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				standPointControl = (StandPointControl)raycastHit.collider.GetComponent(typeof(StandPointControl));
				PlayerGetDestination(standPointControl.standPlayerPoint);
				yield return StartCoroutine_Auto(StopCharacterMoveTo());
				yield return StartCoroutine_Auto(CharacterMoveTo(standPointControl.standPlayerPoint, gameObject, Vector3.zero, true));
				StartCoroutine("ClearAskInfo");
			}
			if (raycastHit.collider.tag == "DeliveryPoint" && !isClearing)
			{
				activeTouchScreen.SetActive(new Vector3(raycastHit.transform.position.x, 0f, raycastHit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				standPointControl = (StandPointControl)raycastHit.collider.GetComponent(typeof(StandPointControl));
				PlayerGetDestination(standPointControl.standPlayerPoint);
				yield return StartCoroutine_Auto(StopCharacterMoveTo());
				yield return StartCoroutine_Auto(CharacterMoveTo(standPointControl.standPlayerPoint, gameObject, Vector3.zero, true));
				// The delivery queue is served from its head. With nothing queued, the player just
				// idles at the point.
				if (gameManager.queueDeliver.Count > 0)
				{
					npc = gameManager.queueDeliver[0];
					npcCon = (NPCControl)npc.GetComponent(typeof(NPCControl));
					npcCon.isClearing = true;
					playerCanControl = false;
					PlayAnimation("clearing1", "stand2");
					yield return new WaitForSeconds(1.5f);
					PlayAnimation("clearing2", "openBox1");
					clearState = "delivery";
					// With control locked, the whole step takes 1.5 + timeClearDelivery + 0.1 s.
					// For example, a delivery time of 2 gives 3.6 s.
					yield return new WaitForSeconds(timeClearDelivery);
					PlayAnimation("clearing3", "openBox2");
					npcCon.clearDelivery = true;
					SoundManager.PlaySound(source, solveSound, false);
					npcCon.isClearing = false;
					yield return new WaitForSeconds(0.1f);
					PlayAnimation("idle", "stand2");
					clearState = "none";
					playerCanControl = true;
				}
				else
				{
					PlayAnimation("idle", "stand2");
				}
			}
			if (raycastHit.collider.tag == "StandPoint" && !isClearing)
			{
				activeTouchScreen.SetActive(new Vector3(raycastHit.transform.position.x, 0f, raycastHit.transform.position.z));
				PlayAnimation("walking", "RunEdit");
				clearState = "none";
				getNPCStand = (NpcStandPoint)raycastHit.collider.gameObject.GetComponent(typeof(NpcStandPoint));
				// The walk starts only if a customer is on the stand. The target is that
				// customer's BackPoint child.
				if (getNPCStand.GetNPC() != null)
				{
					npc = getNPCStand.GetNPC();
					npcCon = (NPCControl)npc.GetComponent(typeof(NPCControl));
					PlayerGetDestination(npc.transform.FindChild("BackPoint").gameObject);
					yield return StartCoroutine_Auto(StopCharacterMoveTo());
					yield return StartCoroutine_Auto(CharacterMoveTo(npc.transform.FindChild("BackPoint").gameObject, gameObject, Vector3.zero, true));
					// The stand is checked again after the walk, since the customer may have left
					// during it. A customer whose mood is 0 or lower is not served.
					if (npcCon.GetCharacterMood() > 0 && getNPCStand.GetNPC() != null)
					{
						StartCoroutine_Auto(SetClearStateNpcOnShelf());
					}
					else
					{
						PlayAnimation("idle", "stand2");
					}
				}
			}
			if (raycastHit.collider.tag == "PlayingPoint" && !isClearing)
			{
				activeTouchScreen.SetActive(new Vector3(raycastHit.transform.position.x, 0f, raycastHit.transform.position.z));
				getNPCStand = (NpcStandPoint)raycastHit.collider.gameObject.GetComponent(typeof(NpcStandPoint));
				npc = getNPCStand.GetNPC();
				PlayAnimation("idle", "stand2");
				clearState = "none";
				// A play point that holds no child has no one to walk to.
				if (npc == null) yield break;
				GameObject playTarget = npc.transform.FindChild("BackPoint").gameObject;
				PlayerGetDestination(playTarget);
				yield return StartCoroutine_Auto(StopCharacterMoveTo());
				PlayAnimation("running", "RunCatch");
				yield return StartCoroutine_Auto(CharacterMoveTo(playTarget, gameObject, Vector3.zero, true));
				PlayAnimation("idle", "stand2");
				// After the run, the customer must still be on the point and still playing before
				// the poke step starts.
				if (getNPCStand.GetNPC() != null)
				{
					npc = getNPCStand.GetNPC();
					npcCon = (NPCControl)npc.GetComponent(typeof(NPCControl));
					if (npcCon.isPlaying)
					{
						PlayAnimation("clearing", "Poke");
						clearState = "clear_playing";
						npcCon.isClearing = true;
						playerCanControl = false;
						yield return new WaitForSeconds(timeClearRunning);
						npcCon.clearKidPlaying = true;
						SoundManager.PlaySound(source, solveSound, false);
						npcCon.isClearing = false;
						yield return new WaitForSeconds(0.1f);
						playerCanControl = true;
						PlayAnimation("idle", "stand2");
						clearState = "none";
					}
					else
					{
						PlayAnimation("idle", "stand2");
					}
				}
				else
				{
					PlayAnimation("idle", "stand2");
				}
			}
		}
	}

	/// <summary>
	/// Called only while serving at the desk or counter. A tap on the station being served is
	/// ignored, and any other tap restarts movement through PlayerMove.
	/// </summary>
	public virtual void PlayerMoveWhileClearing(Vector2 inputPosition)
	{
		Ray ray = Camera.mainCamera.ScreenPointToRay(inputPosition);
		RaycastHit raycastHit = default(RaycastHit);
		int num = 512;
		num = ~num;
		if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, num))
		{
			if (clearState == "clear_askinfo")
			{
				if (raycastHit.collider.tag != "AskInfo")
				{
					StopAllCoroutines();
					StartCoroutine(PlayerMove(inputPosition));
				}
			}
			else
			{
				if (clearState == "clear_buybook")
				{
					if (raycastHit.collider.tag != "Counter")
					{
						StopAllCoroutines();
						StartCoroutine(PlayerMove(inputPosition));
					}
				}
				else
				{
					if (raycastHit.collider.tag != "Counter" && raycastHit.collider.tag != "AskInfo")
					{
						StopAllCoroutines();
						StartCoroutine(PlayerMove(inputPosition));
					}
				}
			}
		}
	}

	/// <summary>
	/// This releases the customer being served and stops the named coroutine. It is safe to call
	/// when idle, since both branches then do nothing.
	/// </summary>
	public virtual void CancelClear()
	{
		if (clearState == "clear_askinfo")
		{
			npcCon.isClearing = false;
			StopCoroutine("ClearAskInfo");
		}
		if (clearState == "clear_buybook")
		{
			npcCon.isClearing = false;
			StopCoroutine("ClearBuyBook");
		}
		clearState = "none";
	}

	public virtual IEnumerator ClearAskInfo()
	{
		// An empty queue leaves the player in the "on_askinfo" state, which LateUpdate turns into
		// a restart on the next frame.
		int _count = gameManager.queueAsking.Count;
		if (_count <= 0)
		{
			PlayAnimation("on_askinfo", "stand2");
		}
		else
		{
			// Each pass serves the head of queueAsking and repeats while entries remain. One
			// customer takes timeClearAskInfo + 0.1 s.
			while (gameManager.queueAsking.Count > 0)
			{
				PlayAnimation("clearing", "talk");
				clearState = "clear_askinfo";
				npcCon = (NPCControl)gameManager.queueAsking[0].GetComponent(typeof(NPCControl));
				npcCon.isClearing = true;
				yield return new WaitForSeconds(timeClearAskInfo);
				npcCon.clearAskInfo = true;
				SoundManager.PlaySound(source, solveSound, false);
				npcCon.isClearing = false;
				yield return new WaitForSeconds(0.1f);
				clearState = "none";
				// All playing clips are stopped before the crossfade back to stand2.
				anim.Stop();
				PlayAnimation("on_askinfo", "stand2");
			}
		}
	}

	public virtual IEnumerator ClearBuyBook()
	{
		int _count = gameManager.queueBuying.Count;
		if (_count <= 0)
		{
			PlayAnimation("on_counter", "stand2");
		}
		else
		{
			// This works like ClearAskInfo's loop, but for queueBuying, with the cashier clip and
			// cashierSound. Each customer takes timeClearCounter + 0.1 s.
			while (gameManager.queueBuying.Count > 0)
			{
				PlayAnimation("clearing", "thinkMoney");
				clearState = "clear_buybook";
				cashier.animation.CrossFade("Cashier", 0.1f);
				npcCon = (NPCControl)gameManager.queueBuying[0].GetComponent(typeof(NPCControl));
				npcCon.isClearing = true;
				yield return new WaitForSeconds(timeClearCounter);
				npcCon.clearBuyBook = true;
				SoundManager.PlaySound(source, cashierSound, false);
				npcCon.isClearing = false;
				yield return new WaitForSeconds(0.1f);
				clearState = "none";
				anim.Stop();
				PlayAnimation("on_counter", "stand2");
			}
		}
	}

	/// <summary>
	/// This picks the step from the customer's npcState, and skips any state whose clear flag is
	/// already set. If no branch matches, only the reset at the end runs. The npcCon used here is
	/// the one set by PlayerMove's StandPoint branch.
	/// </summary>
	public virtual IEnumerator SetClearStateNpcOnShelf()
	{
		playerCanControl = false;
		if (npc != null && npcCon.npcState == NPCControl.StateBehaviour.AskBook && !npcCon.clearAskBook)
		{
			PlayAnimation("clearing", "talk");
			npcCon.isClearing = true;
			clearState = "clear_shelf";
			yield return new WaitForSeconds(timeClearShelf);
			npcCon.clearAskBook = true;
			SoundManager.PlaySound(source, solveSound, false);
		}
		else
		{
			if (npc != null && npcCon.npcState == NPCControl.StateBehaviour.Crying && !npcCon.clearCrying)
			{
				PlayAnimation("clearing", "Comfort");
				npcCon.isClearing = true;
				clearState = "clear_crying";
				yield return new WaitForSeconds(timeClearCrying);
				npcCon.clearCrying = true;
				SoundManager.PlaySound(source, solveSound, false);
			}
			else
			{
				if (npc != null && npcCon.npcState == NPCControl.StateBehaviour.Sitting && !npcCon.clearSitting)
				{
					PlayAnimation("clearing", "Poke");
					// For sitting and talking customers, the poke clip runs 0.3 s before the
					// customer is marked as being cleared.
					yield return new WaitForSeconds(0.3f);
					npcCon.isClearing = true;
					clearState = "clear_sitting";
					yield return new WaitForSeconds(timeClearSitting);
					npcCon.clearSitting = true;
					SoundManager.PlaySound(source, solveSound, false);
				}
				else if (npc != null && npcCon.npcState == NPCControl.StateBehaviour.Talking && !npcCon.clearTalking)
				{
					PlayAnimation("clearing", "Poke");
					yield return new WaitForSeconds(0.3f);
					npcCon.isClearing = true;
					clearState = "clear_talking";
					yield return new WaitForSeconds(timeClearTalking);
					npcCon.clearTalking = true;
					SoundManager.PlaySound(source, solveSound, false);
				}
			}
		}
		playerCanControl = true;
		// Control returns and the customer is released whether or not a step ran.
		npcCon.isClearing = false;
		PlayAnimation("idle", "stand2");
		yield return new WaitForSeconds(0.2f);
		// clearState keeps the step name for 0.2 s more, so isCanWalk still rejects station taps
		// during that time.
		clearState = "none";
	}

	public virtual void PlayerGetDestination(GameObject destinationObject)
	{
		// Only the position is stored, read at the time of the call.
		destinationPos = destinationObject.transform.position;
	}

	public virtual void PlayAnimation(string state, string animationName)
	{
		// A crossfade happens only when the state name changes. A new clip under the same state
		// name, such as "clearing" with talk and then Poke, does not restart the animation.
		if (playerState != state)
		{
			playerState = state;
			anim.CrossFade(animationName, 0.1f);
		}
	}

	public virtual void OnDisable()
	{
		// Each filled equipment slot is destroyed, then the player object itself. This runs on the
		// time-up deactivation in LateUpdate.
		if (equipment[0] != null)
		{
			Destroy(equipment[0]);
		}
		if (equipment[1] != null)
		{
			Destroy(equipment[1]);
		}
		if (equipment[2] != null)
		{
			Destroy(equipment[2]);
		}
		if (equipment[3] != null)
		{
			Destroy(equipment[3]);
		}
		Destroy(gameObject);
	}
}
