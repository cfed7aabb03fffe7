/*
 * Pairs a scene object used as a position with an availability flag that starts true;
 * StandPointControl clears the flag when it hands the point out.
 */
using UnityEngine;

[System.Serializable]
public class StandPoint
{
	public GameObject standPoint;
	public bool available;

	public StandPoint ()
	{
		this.available = true;
	}
	
	public virtual GameObject getStandPoint ()
	{
		return this.standPoint;
	}
	
	public virtual void setStandPoint (GameObject standPoint)
	{
		this.standPoint = standPoint;
	}
	
	public virtual bool isAvailable ()
	{
		return this.available;
	}
	
	public virtual void setAvailable (bool available)
	{
		this.available = available;
	}
}
