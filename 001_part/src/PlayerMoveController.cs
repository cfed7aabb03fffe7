/*
 * Moves a Unity player character to wherever the screen is clicked and then serves what is there:
 * the counter queue, the info desk queue, deliveries, or single NPCs that are crying, asking for a
 * book, sitting, talking or running around. Start reads the saved shop profile once and shortens
 * the per-task clearing times, or raises walk speed, for owned accessories and equipped gear.
 * Every unpaused frame, Update runs PlayerInput, which starts PlayerMove on a click, and starts a
 * fresh PlayerStateChange coroutine that advances the Idle, Walk, Clear cycle. In Clear it adds
 * frame time to timeToClear until the task's limit and then sets the NPC's matching flag, while
 * PlayerPlayAnimation picks the animation for the current pair of states. playerState, clearState,
 * isClearing, playerCanControl, getObj and timeToClear are shared by all these coroutines, so
 * overlapping runs read and write them in the same frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Members used here but not declared in this class, such as charSetting, charStatus, playerWalk,
/// CharacterMoveTo and StopCharacterMoveTo, come from the CharacterBehaviour base class.
/// </summary>
[UnityEngine.RequireComponent(typeof(CharacterBehaviour))]
[Serializable] public class PlayerMoveController : CharacterBehaviour {
  /// <summary>
  /// Movement phase: Walk lasts until the character stands exactly on destinationPos, and Clear is
  /// the serving phase after arrival.
  /// </summary>
  [Serializable] public enum PState: int {
    Idle,
    Walk,
    Clear,
  }
  /// <summary>
  /// Which task the player is serving. None means no task. Running is a playing NPC reached through
  /// a PlayingPoint.
  /// </summary>
  [Serializable] public enum CState: int {
    None,
    Counter,
    Shelf,
    Ask,
    Delivery,
    Running,
    Sitting,
    Talking,
    Crying,
  }
  /// <summary>
  /// Written by PlayerMove when a click is accepted and by PlayerStateChange as the phase advances.
  /// </summary>
  public PState playerState = PState.Idle;

  public CState clearState = CState.None;

  /// <summary>
  /// Must be assigned before the first frame, because Update, LateUpdate and the coroutines read
  /// its pause flag, time-up flag and queues every frame.
  /// </summary>
  public GameManager getGameManager;

  /// <summary>
  /// Set only for targets with a stand or back point; floor clicks leave it unchanged, so a floor
  /// walk ends through the stopped-walking check rather than the arrival check.
  /// </summary>
  public UnityEngine.Vector3 destinationPos;

  /// <summary>
  /// Seconds of serving each task needs. Start lowers them: halving first, then fixed subtractions.
  /// For example, a counter time of 2 with a scanner becomes 1, then 0.4 with Acc2. A value at or
  /// below zero completes on the first Clear frame.
  /// </summary>
  public float timeClearCounter = 0.0f;

  public float timeClearShelf = 0.0f;

  public float timeClearAskInfo = 0.0f;

  public float timeClearDelivery = 0.0f;

  public float timeClearCrying = 0.0f;

  public float timeClearSitting = 0.0f;

  public float timeClearRunning = 0.0f;

  public float timeClearTalking = 0.0f;

  /// <summary>
  /// Seconds served on the current task, built up from Time.deltaTime and reset to 0 on completion.
  /// </summary>
  public float timeToClear = 0.0f;

  /// <summary>
  /// Stand point from the last StandPoint or PlayingPoint click; its NPC becomes getObj.
  /// </summary>
  public NpcStandPoint getNPCStand = null;

  private UnityEngine.GameObject cashier = null;

  /// <summary>
  /// The NPC being served. The per-NPC branches of PlayerStateChange read it on every frame of
  /// their task.
  /// </summary>
  private UnityEngine.GameObject getObj = null;

  /// <summary>
  /// Seconds spent continuously in Idle; any other state resets it to 0.
  /// </summary>
  private float idleTime = 0.0f;

  /// <summary>
  /// Set by the toy accessory; makes crying NPCs get the sentGift animation instead of Comfort.
  /// </summary>
  private bool haveToy = false;

  /// <summary>
  /// False while a per-NPC task or a delivery is in progress; PlayerInput ignores clicks until it
  /// is restored.
  /// </summary>
  private bool playerCanControl = true;

  private DataManager dataManager;

  private ShopProfile shopProfile;

  private UnityEngine.Transform door;

  private UnityEngine.Transform trans;

  /// <summary>
  /// Makes the end-of-game deactivation happen once.
  /// </summary>
  private bool isGameEnd = false;

  /// <summary>
  /// True while a serving animation or the openBox2 finish is running. It blocks PlayerMove from
  /// taking any target except the floor and stops PlayerPlayAnimation from restarting animations.
  /// </summary>
  private bool isClearing = false;

  /// <summary>
  /// The profile and config are loaded before shopProfile is read. The scene needs objects named
  /// DatabaseListener, Cashier and Sensor, or the lookups fail.
  /// </summary>
  public virtual void Start() {
    dataManager = (DataManager)UnityEngine.GameObject.Find("DatabaseListener").GetComponent(typeof(DataManager));
    dataManager.LoadProfile();
    dataManager.LoadConfig();
    shopProfile = dataManager.shopProfile;
    cashier = UnityEngine.GameObject.Find("Cashier");
    door = UnityEngine.GameObject.Find("Sensor").transform;
    trans = gameObject.transform;
    // Only accessories whose HasItem is 1 are owned and applied.
    for (var storeAccessoriesCount = 0; storeAccessoriesCount < shopProfile.storeAccessories.Count; storeAccessoriesCount++) {
      if (shopProfile.storeAccessories[storeAccessoriesCount].HasItem != 1) {
        continue;
      }
      if (shopProfile.storeAccessories[storeAccessoriesCount].id == "camera") {
      } else if (shopProfile.storeAccessories[storeAccessoriesCount].id == "scanner") {
        timeClearCounter /= 2.0f;
        // The cashier's animation speed is doubled together with the halved counter time, so the
        // cashier keeps pace with faster checkout.
        cashier.animation["Cashier"].speed = cashier.animation["Cashier"].speed*2;
      } else if (shopProfile.storeAccessories[storeAccessoriesCount].id == "toy") {
        timeClearCrying /= 2.0f;
        haveToy = true;
      } else if (shopProfile.storeAccessories[storeAccessoriesCount].id == "computer") {
        timeClearAskInfo /= 2.0f;
      }
    }
    // Equipment counts only when its Status is 1. Body tiers cut 0.3, 0.6 or 0.9 seconds from the
    // four NPC tasks. Shoes add 1 to 3 speed. Acc tiers cut the counter time.
    for (var equipmentsCount = 0; equipmentsCount < shopProfile.equipments.Count; equipmentsCount++) {
      if (shopProfile.equipments[equipmentsCount].Type == "Head" && shopProfile.equipments[equipmentsCount].Status == 1) {
      }
      if (shopProfile.equipments[equipmentsCount].Type == "Body" && shopProfile.equipments[equipmentsCount].Status == 1) {
        if (shopProfile.equipments[equipmentsCount].id == "Body1") {
          timeClearCrying -= 0.3f;
          timeClearRunning -= 0.3f;
          timeClearSitting -= 0.3f;
          timeClearTalking -= 0.3f;
        } else if (shopProfile.equipments[equipmentsCount].id == "Body2") {
          timeClearCrying -= 0.6f;
          timeClearRunning -= 0.6f;
          timeClearSitting -= 0.6f;
          timeClearTalking -= 0.6f;
        } else if (shopProfile.equipments[equipmentsCount].id == "Body3") {
          timeClearCrying -= 0.9f;
          timeClearRunning -= 0.9f;
          timeClearSitting -= 0.9f;
          timeClearTalking -= 0.9f;
        }
      }
      if (shopProfile.equipments[equipmentsCount].Type == "Shoes" && shopProfile.equipments[equipmentsCount].Status == 1) {
        if (shopProfile.equipments[equipmentsCount].id == "Shoes1") charSetting.Speed = charSetting.Speed+1; else if (shopProfile.equipments[equipmentsCount].id == "Shoes2") charSetting.Speed = charSetting.Speed+2; else if (shopProfile.equipments[equipmentsCount].id == "Shoes3") charSetting.Speed = charSetting.Speed+3;
      }
      if (shopProfile.equipments[equipmentsCount].Type == "Acc" && shopProfile.equipments[equipmentsCount].Status == 1) {
        if (shopProfile.equipments[equipmentsCount].id == "Acc1") timeClearCounter -= 0.3f; else if (shopProfile.equipments[equipmentsCount].id == "Acc2") timeClearCounter -= 0.6f; else if (shopProfile.equipments[equipmentsCount].id == "Acc3") timeClearCounter -= 0.9f;
      }
    }
  }

  /// <summary>
  /// Input and state changes run only while the game is neither paused nor out of time, but the
  /// idle animation below runs regardless.
  /// </summary>
  public virtual void Update() {
    if (!getGameManager.isPause && !getGameManager.isTimeUp)
    {
      PlayerInput();
      // A new coroutine is started each frame. Its code up to the first yield runs at once, so
      // this acts as a per-frame step. Branches that wait 0.5 or 2 seconds leave older runs
      // finishing alongside newer ones.
      StartCoroutine(PlayerStateChange());
    }

    if (playerState == PState.Idle)
    {
      idleTime += UnityEngine.Time.deltaTime;
      if (idleTime <= 2)
        PlayAnimation("stand2");
      else
        PlayAnimation("stand2");
    }
    else
    {
      idleTime = 0;
    }
  }

  public virtual void LateUpdate() {
    // Within 5 units of the Sensor, the door's GetHit is called on every such frame.
    if ((door.position-trans.position).magnitude < 5) {
      DoorSensor hit = (DoorSensor)door.GetComponent(typeof(DoorSensor));
      hit.GetHit();
    }
    // When time runs out, the whole player hierarchy is deactivated, which also stops Update and
    // any running coroutines.
    if (!isGameEnd && getGameManager.isTimeUp) {
      isGameEnd = true;
      gameObject.SetActiveRecursively(false);
    }
  }

  public virtual void PlayerInput() {
    // Only the left mouse button, and only while control is allowed and the game is not paused.
    if (UnityEngine.Input.GetMouseButtonDown(0) && playerCanControl && !getGameManager.isPause)
    {
      // While a serving animation runs, the timer is kept, so a rejected click does not lose
      // progress.
      if (!isClearing)
        timeToClear = 0;
      StartCoroutine(PlayerMove(UnityEngine.Input.mousePosition));
    }
  }

  /// <summary>
  /// Started repeatedly by PlayerStateChange, so each branch checks IsPlaying to avoid restarting
  /// an animation every frame. Once a one-shot animation sets isClearing, the Clear branch does
  /// nothing until isClearing is cleared again.
  /// </summary>
  public virtual IEnumerator PlayerPlayAnimation() {
    if (playerState == PState.Idle && clearState == CState.None)
    {
      if (!animation.IsPlaying("stand2"))
        PlayAnimation("stand2");
    }
    else if (playerState == PState.Walk && clearState != CState.Running)
    {
      // Letting RunCatch continue avoids cutting the chase animation mid-walk.
      if (!animation.IsPlaying("RunEdit") && !animation.IsPlaying("RunCatch"))
        PlayAnimation("RunEdit");
    }
    else if (playerState == PState.Walk && clearState == CState.Running)
    {
      if (!animation.IsPlaying("RunCatch"))
        PlayAnimation("RunCatch");
    }
    else if (playerState == PState.Clear && !isClearing)
    {
      if (clearState == CState.Ask && getGameManager.queueAsking.Count > 0)
      {
        if (!animation.IsPlaying("talk"))
          PlayAnimation("talk");
      }
      else if (clearState == CState.Counter && getGameManager.queueBuying.Count > 0)
      {
        if (!animation.IsPlaying("thinkMoney"))
        {
          PlayAnimation("thinkMoney");
          // The cashier plays its own animation alongside the player's.
          cashier.animation.Play("Cashier");
        }
      }
      else if (clearState == CState.Crying)
      {
        if (!haveToy)
        {
          if(!animation.IsPlaying("Comfort") && !isClearing)
          {
            isClearing = true; 
            PlayAnimation("Comfort");
          }
        }
        else
        {
          if(!animation.IsPlaying("sentGift") && !isClearing)
          {
            isClearing = true; 
            PlayAnimation("sentGift");
          }
        }
      }
      else if (clearState == CState.Delivery && getGameManager.queueDeliver.Count > 0)
      {
        // The box animation starts 1.75 seconds after this call, because this coroutine is
        // restarted every frame. Many delayed starts can be queued at once; those that come
        // during the openBox2 finish (isClearing) leave it playing.
        yield return new UnityEngine.WaitForSeconds(1.75f);
        if (!isClearing && !animation.IsPlaying("openBox1")) {
          // Looping keeps the box animation going for as long as timeClearDelivery lasts.
          animation["openBox1"].wrapMode = UnityEngine.WrapMode.Loop;
          PlayAnimation("openBox1");
        }
      }
      else if (clearState == CState.Shelf)
      {
        if (!animation.IsPlaying("talk") && !isClearing)
        {
          isClearing = true; 
          PlayAnimation("talk");
        }
      }
      else if (clearState == CState.Sitting && !isClearing)
      {
        if (!animation.IsPlaying("Poke"))
        {
          isClearing = true; 
          PlayAnimation("Poke");
        }
      }
      else if (clearState == CState.Talking)
      {
        if (!animation.IsPlaying("Poke") && !isClearing)
        {
          isClearing = true; 
          PlayAnimation("Poke");
        }
      }
      else if (clearState == CState.Running)
      {
        // Running while control is still allowed means the player is chasing; once
        // PlayerStateChange locks control on arrival, Poke plays instead.
        if (playerCanControl)
        {
          if (!animation.IsPlaying("RunCatch"))
            PlayAnimation("RunCatch");
        }
        else if (!animation.IsPlaying("Poke") && !isClearing)
        {
          isClearing = true; 
          PlayAnimation("Poke");
        }
      }
    }
  }

  public virtual IEnumerator PlayerStateChange() {
    // ad is always true, so the test below is simply whether the base class reports the character
    // walking.
    bool ad = true;
    if (playerState == PState.Idle)
    {
      if (charStatus.nowWalk == ad)
      {
        playerState = PState.Walk;
        PlayAnimation("RunEdit");
      }
    }
    else if (playerState == PState.Walk)
    {
      // Arrival needs an exact x and z match with destinationPos; height is ignored.
      if (destinationPos.x == gameObject.transform.position.x && destinationPos.z == gameObject.transform.position.z)
      {
        playerState = PState.Clear;
        playerWalk = false;
        PlayAnimation("stand2");
      }
      else
      {
        // While chasing a running NPC, the catch animation is kept up each frame until arrival.
        if (clearState == CState.Running)
          StartCoroutine(PlayerPlayAnimation());
        else if (!charStatus.nowWalk && !playerWalk)
        {
          playerState = PState.Idle;
          PlayAnimation("stand2");
        }
      }
    }
    else if (playerState == PState.Clear)
    {
      // Queue tasks serve index 0 of the game manager's queue. Setting clearAskInfo and clearing
      // isClearing on that NPC's NPCControl hands it the result.
      if (clearState == CState.Ask && getGameManager.queueAsking.Count > 0)
      {
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        var firstQueueAskInfo = getGameManager.queueAsking[0];
        var firstQueueAskInfoComponent = (NPCControl)firstQueueAskInfo.GetComponent(typeof(NPCControl));
        firstQueueAskInfoComponent.isClearing = true;
        // For example, a 3-second desk limit at 60 frames per second completes after about 180
        // frames in this branch.
        if (timeToClear >= timeClearAskInfo)
        {
          timeToClear = 0;
          firstQueueAskInfoComponent.clearAskInfo = true;
          firstQueueAskInfoComponent.isClearing = false;
          // Going idle before the half-second wait keeps the coroutines started in the meantime
          // from serving the desk again.
          playerState = PState.Idle;
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Counter && getGameManager.queueBuying.Count > 0)
      {
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        var firstQueueCounter = getGameManager.queueBuying[0];
        var firstQueueCounterComponent = (NPCControl)firstQueueCounter.GetComponent(typeof(NPCControl));
        firstQueueCounterComponent.isClearing = true;
        if (timeToClear >= timeClearCounter)
        {
          timeToClear = 0;
          firstQueueCounterComponent.clearBuyBook = true;
          firstQueueCounterComponent.isClearing = false;
          // Going Idle before the wait keeps runs started in the next half second from serving the
          // next customer at once.
          playerState = PState.Idle;
          PlayAnimation("stand2");
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Crying && (NPCControl)getObj.GetComponent(typeof(NPCControl)) != null && !((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearCrying)
      {
        // Per-NPC tasks lock input until the timer completes. The branch condition stops matching
        // once the NPC's cleared flag is set.
        playerCanControl = false;
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = true;
        // For example, a crying time of 3 with the toy becomes 1.5, then 0.9 with Body2, about 54
        // frames at 60 frames per second.
        if (timeToClear >= timeClearCrying)
        {
          playerCanControl = true;
          timeToClear = 0;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearCrying = true;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = false;
          playerState = PState.Idle;
          PlayAnimation("stand2");
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Delivery && getGameManager.queueDeliver.Count > 0 && !isClearing)
      {
        // A delivery locks input for the whole unpacking, including the 2-second openBox2
        // animation after the timer is done, which isClearing marks.
        playerCanControl = false;
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        var firstQueueDelivery = getGameManager.queueDeliver[0];
        var firstQueueDeliveryComponent = (NPCControl)firstQueueDelivery.GetComponent(typeof(NPCControl));
        firstQueueDeliveryComponent.isClearing = true;
        if (timeToClear >= timeClearDelivery)
        {
          timeToClear = 0;
          firstQueueDeliveryComponent.clearDelivery = true;
          firstQueueDeliveryComponent.isClearing = false;
          // Setting isClearing before the 2-second wait makes this branch's condition false, so
          // runs in the meantime fall into the empty Delivery branch and do nothing.
          isClearing = true;
          PlayAnimation("openBox2");
          yield return new UnityEngine.WaitForSeconds(2.0f);
          playerState = PState.Idle;
          // Unlike the other tasks, a delivery also resets clearState, so the player must click
          // the delivery point again to take the next one.
          clearState = CState.None;
          PlayAnimation("stand2");
          playerCanControl = true;
          isClearing = false;
        }
      }
      else if (clearState == CState.Running && (NPCControl)getObj.GetComponent(typeof(NPCControl)) != null && !((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearKidPlaying)
      {
        // Same pattern as crying, ending by setting clearKidPlaying on the chased NPC.
        playerCanControl = false;
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = true;
        if (timeToClear >= timeClearRunning)
        {
          playerCanControl = true;
          timeToClear = 0;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearKidPlaying = true;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = false;
          playerState = PState.Idle;
          PlayAnimation("stand2");
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Shelf && (NPCControl)getObj.GetComponent(typeof(NPCControl)) != null && !((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearAskBook)
      {
        // Same pattern for an NPC asking for a book at a shelf, ending with clearAskBook.
        playerCanControl = false;
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = true;
        if (timeToClear >= timeClearShelf)
        {
          playerCanControl = true;
          timeToClear = 0;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearAskBook = true;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = false;
          playerState = PState.Idle;
          PlayAnimation("stand2");
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Sitting && (NPCControl)getObj.GetComponent(typeof(NPCControl)) != null && !((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearSitting)
      {
        // Same pattern for a sitting NPC, ending with clearSitting.
        playerCanControl = false;
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = true;
        if (timeToClear >= timeClearSitting)
        {
          playerCanControl = true;
          timeToClear = 0;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearSitting = true;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = false;
          playerState = PState.Idle;
          PlayAnimation("stand2");
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Talking && (NPCControl)getObj.GetComponent(typeof(NPCControl)) != null && !((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearTalking)
      {
        // Same pattern for a talking NPC, ending with clearTalking.
        playerCanControl = false;
        StartCoroutine(PlayerPlayAnimation());
        timeToClear += UnityEngine.Time.deltaTime;
        ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = true;
        if (timeToClear >= timeClearTalking)
        {
          playerCanControl = true;
          timeToClear = 0;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearTalking = true;
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).isClearing = false;
          playerState = PState.Idle;
          PlayAnimation("stand2");
          yield return new UnityEngine.WaitForSeconds(0.5f);
          isClearing = false;
        }
      }
      else if (clearState == CState.Ask)
      {
        // With an empty queue, the player stays in Clear at the desk, and serving starts as soon
        // as someone joins the queue.
        clearState = CState.Ask;
      }
      else if (clearState == CState.Counter)
      {
        clearState = CState.Counter;
      }
      else if (clearState == CState.Delivery)
      {
      }
      else
      {
        // Any other case, such as an NPC already cleared or no task, returns to Idle with no task.
        playerState = PState.Idle;
        clearState = CState.None;
      }
    }
  }

  /// <summary>
  /// Each target branch stops the current move, then waits for the new move to finish, so this
  /// coroutine stays alive until arrival. Per-NPC follow-up runs only after that wait.
  /// </summary>
  public virtual IEnumerator PlayerMove(UnityEngine.Vector2 inputPosition) {
    // Create a ray from the Mouse click position
    UnityEngine.Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(inputPosition);
    UnityEngine.RaycastHit raycastHit = new UnityEngine.RaycastHit();


    // Find out what the. ray hit
    int layerMask = 1 << 9;
    // 1 << 9 is 512; inverting it lets the ray hit every layer except layer 9.
    layerMask = ~layerMask;
    StandPointControl getComponentStandPoint = null;
    // The tag checks are separate ifs, but a collider has one tag, so at most one branch runs per
    // click.
    if (UnityEngine.Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, layerMask)) {
      if (raycastHit.collider.tag == "Floor") {
        // A floor click abandons any task and clears isClearing, so it can interrupt an animation
        // that would otherwise block new targets.
        isClearing = false;
        playerState = PState.Walk;
        clearState = CState.None;
        yield return StartCoroutine(StopCharacterMoveTo());
        yield return StartCoroutine(CharacterMoveTo(raycastHit.collider.gameObject, gameObject, raycastHit.point, false));
      }
      // Clicking the counter again while it is already the task is ignored, so the walk and timer
      // are not restarted.
      if (raycastHit.collider.tag == "Counter" && !isClearing && clearState != CState.Counter) {
        playerState = PState.Walk;
        clearState = CState.Counter;
        getComponentStandPoint = (StandPointControl)raycastHit.collider.GetComponent(typeof(StandPointControl));
        PlayerGetDestination(getComponentStandPoint.standPlayerPoint);
        yield return StartCoroutine(StopCharacterMoveTo());
        yield return StartCoroutine(CharacterMoveTo(getComponentStandPoint.standPlayerPoint, gameObject, UnityEngine.Vector3.zero, true));
      }
      if (raycastHit.collider.tag == "AskInfo" && !isClearing && clearState != CState.Ask) {
        playerState = PState.Walk;
        clearState = CState.Ask;
        getComponentStandPoint = (StandPointControl)raycastHit.collider.GetComponent(typeof(StandPointControl));
        PlayerGetDestination(getComponentStandPoint.standPlayerPoint);
        yield return StartCoroutine(StopCharacterMoveTo());
        yield return StartCoroutine(CharacterMoveTo(getComponentStandPoint.standPlayerPoint, gameObject, UnityEngine.Vector3.zero, true));
      }
      // Delivery has no same-task check, so repeated clicks restart the walk to the delivery
      // point.
      if (raycastHit.collider.tag == "DeliveryPoint" && !isClearing) {
        playerState = PState.Walk;
        clearState = CState.Delivery;
        getComponentStandPoint = (StandPointControl)raycastHit.collider.GetComponent(typeof(StandPointControl));
        PlayerGetDestination(getComponentStandPoint.standPlayerPoint);
        yield return StartCoroutine(StopCharacterMoveTo());
        yield return StartCoroutine(CharacterMoveTo(getComponentStandPoint.standPlayerPoint, gameObject, UnityEngine.Vector3.zero, true));
      }
      if (raycastHit.collider.tag == "StandPoint" && !isClearing) {
        // The phase is set to Walk even if the stand point has no NPC, in which case no move
        // starts.
        playerState = PState.Walk;
        getNPCStand = (NpcStandPoint)raycastHit.collider.gameObject.GetComponent(typeof(NpcStandPoint));
        if (getNPCStand.GetNPC() != null)
        {
          getObj = getNPCStand.GetNPC();
          PlayerGetDestination(getObj.transform.FindChild("BackPoint").gameObject);
          yield return StartCoroutine(StopCharacterMoveTo());
          yield return StartCoroutine(CharacterMoveTo(getObj.transform.FindChild("BackPoint").gameObject, gameObject, UnityEngine.Vector3.zero, true));
          // The task is picked only after arriving, so the NPC's state at arrival decides it.
          SetClearStateNpcOnShelf();
        }
      }
      if (raycastHit.collider.tag == "PlayingPoint" && !isClearing) {
        getNPCStand = (NpcStandPoint)raycastHit.collider.gameObject.GetComponent(typeof(NpcStandPoint));
        getObj = getNPCStand.GetNPC();
        if (getObj != null && ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearable)
        {
          ((NPCControl)getObj.GetComponent(typeof(NPCControl))).clearable = false;
          playerState = PState.Walk;
          clearState = CState.Running;
          if (getObj != null)
          {
            PlayerGetDestination(getObj.transform.FindChild("BackPoint").gameObject);
            yield return StartCoroutine(StopCharacterMoveTo());
            yield return StartCoroutine(CharacterMoveTo(getObj.transform.FindChild("BackPoint").gameObject, gameObject, UnityEngine.Vector3.zero, true));
            // If the NPC has stopped playing by arrival, the task is dropped, and
            // PlayerStateChange then falls to its return-to-Idle branch.
            if (!((NPCControl)getObj.GetComponent(typeof(NPCControl))).isPlaying)
              clearState = CState.None;
          }
        }
      }
    }
  }

  /// <summary>
  /// Claims the NPC by clearing clearable and maps its behaviour to a task. Other behaviours, or an
  /// NPC that is no longer clearable, leave clearState as it was.
  /// </summary>
  public virtual void SetClearStateNpcOnShelf() {
    NPCControl getNPC = (NPCControl)getObj.GetComponent(typeof(NPCControl));
    if (getNPC.clearable)
    {
      getNPC.clearable = false;
      if (getObj != null && getNPC.npcState == NPCControl.StateBehaviour.AskBook)
        clearState = CState.Shelf;
      else if (getObj != null && getNPC.npcState == NPCControl.StateBehaviour.Crying)
        clearState = CState.Crying;
      else if (getObj != null && getNPC.npcState == NPCControl.StateBehaviour.Sitting)
        clearState = CState.Sitting;
      else if (getObj != null && getNPC.npcState == NPCControl.StateBehaviour.Talking)
        clearState = CState.Talking;
    }
  }

  /// <summary>
  /// Sets the point that PlayerStateChange compares against to detect arrival.
  /// </summary>
  public virtual void PlayerGetDestination(UnityEngine.GameObject destinationObject) {
    destinationPos = destinationObject.transform.position;
  }

  public virtual void PlayAnimation(string animationName) {
    // Every state change blends over 0.1 seconds rather than switching instantly.
    animation.CrossFade(animationName, 0.1f);
  }
}
