/*
 * Opens a pair of doors by animation when hit and closes them after two seconds without another
 * hit, and each hit restarts that countdown.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorSensor : MonoBehaviour
{
	public DoorSensor()
	{
		this.originPosDoor = new Vector3[2];
	}

	public virtual void Start()
	{
		// door must hold at least two entries, since indexes 0 and 1 are used here and for the
		// animations.
		this.originPosDoor[0] = this.door[0].transform.localPosition;
		this.originPosDoor[1] = this.door[1].transform.localPosition;
	}

	public virtual void Update()
	{
		if (this.doorOpen)
		{
			this.holdOpenTime += Time.deltaTime;
			if (this.holdOpenTime > 2f)
			{
				this.door[0].animation.CrossFade("Door1Close");
				this.door[1].animation.CrossFade("Door2Close");
				this.doorOpen = false;
			}
		}
	}

	public virtual void GetHit()
	{
		if (!this.doorOpen)
		{
			this.door[0].animation.CrossFade("Door1Open");
			this.door[1].animation.CrossFade("Door2Open");
			this.doorOpen = true;
		}
		// Reset even when already open, so repeated hits keep the doors open.
		this.holdOpenTime = 0f;
	}

	public virtual void Main()
	{
	}

	public GameObject[] door;

	private bool doorOpen;

	private float holdOpenTime;

	private Vector3[] originPosDoor;
}
