/*
 * Hands out stand points in list order, giving the first one whose flag is still free.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StandPointControl : MonoBehaviour
{
	
	public GameObject standPlayerPoint;

	public List<StandPoint> standPoint;

	public StandPointControl ()
	{
	}
	
	public virtual StandPoint getAvailableStandPoint ()
	{
		foreach (StandPoint point	in	 standPoint) {
			if (point.isAvailable ()) {
				// Marking the point taken before returning it means each point goes to one caller
				// until something sets it available again; null comes back when every point is
				// taken or the list is empty.
				point.setAvailable (false);
				return point;
			}
		}
		return null;
	}
	
	/// <summary>
	/// True when at least one point is free.
	/// </summary>
	public virtual bool hasAvailableStandPoint ()
	{
		// Only reads the flags, unlike getAvailableStandPoint, which claims the point it finds.
		foreach (StandPoint point	in	 standPoint) {
			if (point.isAvailable ()) {
				return true;
			}
		}
		return false;
	}
}
