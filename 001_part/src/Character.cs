/*
 * Moves a character along a NavMesh path by setting its transform every frame instead of letting
 * the NavMeshAgent steer it. CharacterMoveTo is a coroutine that plans a path to a clicked point
 * or to a target object, then walks the corners and turns toward each one with SetAngle.
 * CharacterStatus holds the nowWalk flag and walk counter, which let StopCharacterMoveTo or a
 * newer walk end an older one.
 */
using System.Collections;

using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NavMeshAgent))]
public class CharacterBehaviour : MonoBehaviour {

	private NavMeshAgent getNavMeshAgent;

	public	CharacterSetting charSetting;
	[HideInInspector]
	public CharacterStatus charStatus;	
	
	public bool	playerWalk;

	public void Awake () {
		this.getNavMeshAgent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
		// Rotation is set by hand in CharacterMoveTo, so the agent must not turn the character as
		// well.
		getNavMeshAgent.updateRotation = false;
	}

	/// <summary>
	/// Walks the corner list backwards, from the last index down to 0, moving the transform
	/// directly rather than through the agent. It runs until nowWalk goes false, either on reaching
	/// corners[0] or when StopCharacterMoveTo clears it, or until a newer walk starts.
	/// </summary>
	public IEnumerator CharacterMoveTo(GameObject TargetObject, GameObject Character, Vector3 rayHitPoint, bool thisIsObject) {

		bool 		obj = true;

		charStatus.nowWalk = true;
		// Each call takes a new number. A later call raises walkNumber, and this loop then exits
		// on its next frame.
		int walk = ++charStatus.walkNumber;
		
		NavMeshPath nowPath = new NavMeshPath();

		var 		point = 0;
		
		var 		getAngle = Quaternion.identity;

		if (!thisIsObject) {
			nowPath.ClearCorners();	
			// The path runs from the destination to the character, so corners[0] is the
			// destination and the last corner is where the character stands, which is why the walk
			// goes backwards.
			nowPath = this.CalculatePath(rayHitPoint, Character.transform.position);
			point = nowPath.corners.Length - 1;
			if (point >= 0) getAngle = this.SetAngle(nowPath.corners[point], Character);
		}
		
		if (thisIsObject == obj) {
			nowPath.ClearCorners();	
			nowPath = this.CalculatePath(TargetObject.transform.position, Character.transform.position);
			point = nowPath.corners.Length - 1;
			if (point >= 0) getAngle = this.SetAngle(nowPath.corners[point], Character);			
		}
		
		// An unreachable point gives an empty path: the character stays where it is.
		if (point < 0) { charStatus.nowWalk = false; this.playerWalk = false; yield break; }
		while (charStatus.nowWalk && walk == charStatus.walkNumber) {
			if	(point >= 0){
				// The step is Time.deltaTime * Speed; for example, Speed 1 at 60 fps moves about
				// 0.017 units a frame. MoveTowards lands exactly on the corner once it is within
				// one step, which lets the equality tests below succeed.
				Character.transform.position = Vector3.MoveTowards(Character.transform.position, nowPath.corners[point], Time.deltaTime * charSetting.Speed);
				Character.transform.rotation = Quaternion.Slerp(Character.transform.rotation, getAngle, Time.deltaTime * 10.0f * charSetting.RotateSpeed);
				this.playerWalk = true;
			}
			if	(Character.transform.position == nowPath.corners[point]){
				--point;
				if	(point >= 0)
					getAngle = this.SetAngle(nowPath.corners[point], Character);
			}
			// stop character controller
			if	((Character.transform.position == nowPath.corners[0]) && (!thisIsObject)) {
				charStatus.nowWalk = false;
				this.playerWalk = false;
			}else 
			if	((Character.transform.position == nowPath.corners[0]) && (thisIsObject == obj)) {
				LookToObject(TargetObject, Character);
				charStatus.nowWalk = false;
				this.playerWalk = false;
			}
			yield return null; 
		}
	}

	public IEnumerator StopCharacterMoveTo() {
		charStatus.nowWalk =	false;
		yield return new WaitForSeconds(0.001f);
	}

	public void LookToObject(GameObject TargetObject, GameObject RotateObject) {
		RotateObject.transform.rotation = TargetObject.transform.rotation;
	}
		
	public Quaternion SetAngle(Vector3 TargetVector3, GameObject RotateObject) {
		Vector3 Direction		= (TargetVector3 - RotateObject.transform.position).normalized;
		// LookRotation needs a non-zero direction, so when the object is already at the target a
		// default-constructed Quaternion is returned instead.
		Quaternion lookAngle 	= new Quaternion();
		if (Direction != Vector3.zero)
			lookAngle			= Quaternion.LookRotation(Direction);
		return lookAngle;
	}
	
	public NavMeshPath CalculatePath(Vector3 SourcePosition, Vector3 TargetObject) {
		NavMeshPath getPath = new NavMeshPath();
		// Area mask -1 allows every NavMesh area. The success flag is ignored, so callers rely on
		// the corner count.
		NavMesh.CalculatePath(SourcePosition, TargetObject, -1, getPath);
		return getPath;
	}
	
	public NavMeshAgent getNav() {
		return this.getNavMeshAgent;
	}
}

[System.Serializable]	
public class CharacterStatus {
	public bool nowWalk;	
	public int walkNumber;
}

[System.Serializable]
public class CharacterSetting {
	
	public float Speed;
	public float RotateSpeed;

	public CharacterSetting() {
		this.Speed 		= 1.0f;
		this.RotateSpeed = 1.0f;
	}
}
