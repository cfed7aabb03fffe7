/*
 * Destroys its object a set number of seconds after it wakes, two by default.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyObject : MonoBehaviour
{
	public DestroyObject()
	{
		this.seconds = 2f;
	}

	public virtual void Awake()
	{
		UnityEngine.Object.Destroy(base.gameObject, this.seconds);
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}

	public float seconds;
}
