/*
 * Holds at most one NPC object for this point; AddNPC replaces any previous one and RemoveNPC
 * clears it to null.
 */
using UnityEngine;

[System.Serializable]
public class NpcStandPoint : MonoBehaviour
{
	private GameObject npc;

	public NpcStandPoint ()
	{
	}

	public virtual void AddNPC (GameObject @object)
	{
		npc = @object;
	}

	public virtual void RemoveNPC ()
	{
		npc = null;
	}

	public virtual GameObject GetNPC ()
	{
		return npc;
	}
}
