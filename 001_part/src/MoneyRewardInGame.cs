/*
 * Shows a short-lived reward marker: it starts 1.5 units above the object named Tida, rises one
 * unit per second, and is destroyed two seconds after Awake.
 */
using UnityEngine;

[System.Serializable]
public class MoneyRewardInGame : MonoBehaviour
{
	
	public MoneyRewardInGame ()
	{
	}

	public virtual void Awake ()
	{
		Destroy (this.gameObject, 2);
	}

	// Use this for initialization
	public virtual void Start ()
	{
		Transform bookStore = GameObject.Find ("Tida").transform;
		this.transform.position = bookStore.position + new Vector3 (0, 1.5f, 0);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		Vector3 position = this.transform.position;
		position.y = position.y + Time.deltaTime;
		this.transform.position = position;
	}
}
