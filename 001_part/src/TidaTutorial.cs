/*
 * On each enable, spawns a copy of every costume prefab, points its PlayerEquipment at
 * costumeTarget and parents it under this object, then plays the talk animation if isPlayAnimation
 * is set.
 */
using UnityEngine;

[System.Serializable]
public class TidaTutorial : MonoBehaviour
{
	public Animation tida;
	public GameObject[] costume;
	public GameObject costumeTarget;
	public bool isPlayAnimation;

	public TidaTutorial ()
	{
		isPlayAnimation = true;
	}

	public virtual void OnEnable ()
	{
		if (costume != null) {
			foreach (GameObject c in costume) {
				GameObject equip = (GameObject)Instantiate (c);
				// Each prefab needs a PlayerEquipment on itself or a child for SetTarget to be
				// called on it.
				PlayerEquipment script = (PlayerEquipment)(equip.GetComponentInChildren (typeof(PlayerEquipment)));
				script.SetTarget (costumeTarget);
				equip.transform.parent = this.transform;
			}
		}
		if (isPlayAnimation) {
			PlayAnimation ();
		}
	}

	public virtual void PlayAnimation ()
	{
		tida.CrossFade ("talk", 0.1f);
		// stand2 starts once the crossfaded talk clip finishes.
		tida.PlayQueued ("stand2");
	}
}
