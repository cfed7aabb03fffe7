/*
 * Drives an NPC's legacy Animation component, and that of an optional baby object, by playing
 * named clips. Start sets wrap modes and speeds from npc.npcName and npc.npcType, so each NPC kind
 * needs the clips it configures. The IEnumerator methods must run as coroutines; they chain clips
 * with fixed waits and show or hide the book, phone and box objects at set moments.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class NPCCharacter : MonoBehaviour {
	
	public NPCControl	npc;
	public GameObject	boxInHand;
	
	public GameObject	boxAnimation;
	public GameObject	phone;
	public GameObject	baby;
	
	private Animation 	anim;
	private PlayerControl tida;
	[HideInInspector]
	public bool			endSorry 	= false;
	
	public void Start () {
		anim = animation;
		anim["WalkCycle"].wrapMode = WrapMode.Loop;
		// Kid, kid_tutorial and any name containing "santa", in any case, keep the default walk
		// speed and leave Wait's wrap mode unchanged.
		if (
			(npc.npcName != "Kid") && 
			(npc.npcName != "kid_tutorial") &&
			(npc.npcName.ToLower().IndexOf("santa") == -1)
			) {
			anim["WalkCycle"].speed = 2f;
			anim["Wait"].wrapMode = WrapMode.Loop;
		}
		
		// Delivery NPCs hide the open box and clamp PutBox on its last frame so the pose holds.
		// Other NPCs get looping Gesture, Talk and Angry clips, or only Happy for santa names.
		if	(npc.npcType != NPCControl.NPCType.Delivery) {
			if	(
				(npc.npcName != "Kid") &&
				(npc.npcName != "kid_tutorial")
				) {
				if (npc.npcName.ToLower().IndexOf("santa") == -1) {
					anim["Gesture"].wrapMode = WrapMode.Loop;
					anim["Talk"].wrapMode = WrapMode.Loop;
					anim["Angry"].wrapMode = WrapMode.Loop;
				}else
					anim["Happy"].wrapMode = WrapMode.Loop;
				}
		}else {
			boxAnimation.SetActiveRecursively(false);
			anim["PutBox"].wrapMode = WrapMode.ClampForever;
		}
		
		if (baby != null)
			baby.animation["Cry"].wrapMode = WrapMode.Loop;
			
		// Requires a scene object named Tida that has a PlayerControl component.
		tida 			= (PlayerControl)(GameObject.Find("Tida")).GetComponent(typeof(PlayerControl));
	}

	public void PlayWalk () {
		anim.CrossFade("WalkCycle");
	}

	public void PlayWait () {
		anim.Stop();
		// A mood above 15 shows Wait; a mood of 15 or below shows Angry.
		if (npc.GetCharacterMood() > 15)
			anim.CrossFade("Wait");
		else
			anim.CrossFade("Angry");
	}

	public IEnumerator PlayTalk () {
		anim.Stop();
		
		yield return null;
		anim.CrossFade("Talk");
	}

	public IEnumerator PlayGesture () {
		anim.Stop();
		anim.CrossFade("KeepBook");
		yield return new WaitForSeconds(1);
		if (npc.book != null)
			npc.book.SetActiveRecursively(false);
		// Gesture is queued to start after KeepBook ends. Yielding the returned AnimationState
		// only waits one frame.
		yield return anim.CrossFadeQueued("Gesture");
	}

	public void PlayRead () {
		if (npc.book != null) {
			anim.Stop();	
			anim.CrossFade("Book");
		}
	}

	public IEnumerator PlayReturnBook () {
		if (npc.book != null) {
			anim.Stop();
			anim.CrossFade("KeepBook");
			yield return new WaitForSeconds(1);
			if (npc.book != null)
				npc.book.SetActiveRecursively(false);
		}
	}

	public IEnumerator PlayOpenBox () {
		anim.Stop();
		anim.Play("PutBox");
		// After 1.03 s of PutBox, the hand-held box is swapped for the animated open box.
		// PlayCloseBox reverses the swap after 1.1 s.
		yield return new WaitForSeconds(1.03f);
		boxInHand.SetActiveRecursively(false);
		boxAnimation.SetActiveRecursively(true);
	}

	public IEnumerator PlayCloseBox () {
		anim.Stop();
		anim.Play("Stand");
		yield return new WaitForSeconds(1.1f);
		boxInHand.SetActiveRecursively(true);	
		boxAnimation.SetActiveRecursively(false);
	}

	public void PlayNaugthy () {
		anim.Stop();
		anim.CrossFade("Play");
	}
	
	public void PlaySorry () {
		anim.Stop();	
		anim.CrossFade("Sorry");
	}
	
	public IEnumerator PlayTalkPhone () {
		// Does nothing without npc.book. Otherwise it plays KeepBook for 1 s, hides the book,
		// waits 0.5 s, shows the phone with PickUpPhone, and then switches to TalkPhone 0.5 s
		// later.
		if (npc.book != null) {
			anim.Stop();
			anim.CrossFade("KeepBook",0.1f);
			yield return new WaitForSeconds(1);
			if (npc.book != null)
				npc.book.SetActiveRecursively(false);			yield return new WaitForSeconds(0.5f);
			phone.active 	= true;
			anim.CrossFade("PickUpPhone",0.1f);
			yield return new WaitForSeconds(0.5f);
			anim.CrossFade("TalkPhone",0.1f);
		}
	}

	public IEnumerator PlaySorryPhone () {
		
		
		if (npc.book != null) {
			anim.Stop();
			// These speed changes stay on the clip states, so later PlayEndCall and PlaySorry
			// calls also run at these speeds.
			anim["EndCall"].speed 	= 2f;
			anim.CrossFade("EndCall",0.1f);
			yield return new WaitForSeconds(0.3f);
			phone.active	= false;
			
			anim["Sorry"].speed		= 2.5f;
			anim.CrossFade("Sorry",0.1f);
		}
	}

	public IEnumerator PlayEndCall () {
		if (npc.book != null) {
			anim.Stop();
			anim.CrossFade("EndCall",0.1f);
			yield return new WaitForSeconds(0.4f);
			phone.active = false;
		}
	}

	public IEnumerator PlaySitDown () {
		anim.Stop();
		anim.CrossFade("Sit",0.1f);
		yield return new WaitForSeconds(1.1f);
		anim.CrossFade("SitRead",0.1f);
	}

	public void PlayStandUp () {
		anim.Stop();
		anim.CrossFade("StandUp",0.1f);
	}

	public IEnumerator PlaySpoil () {
		// Cry loops, as set in Start, until StopCry or PlayGetToy stops it. The baby object must
		// be assigned.
		baby.animation.Play("Cry");
			
		anim.Stop();
		anim.CrossFade("KeepBook",0.1f);
		yield return new WaitForSeconds(1);
		if (npc.book != null)
			npc.book.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(0.5f);
		
		anim.CrossFade("StartSpoil",0.1f);
		yield return new WaitForSeconds(0.35f);
		anim.CrossFade("Spoil",0.1f);
	}

	public void StopCry () {
		baby.animation.Stop();
		baby.animation.Play("Idle");
	}

	public void PlayGetToy () {
		baby.animation.Stop();
	
		baby.animation.Play("GetGift");
		// Idle starts once GetGift finishes.
		baby.animation.PlayQueued ("Idle");
	}

	public void PlayHappy() {
		anim.Stop();
		anim.CrossFade("Happy");
	}
}
