/*
 * Shows a touch marker: SetActive places it opaque at a point, then each frame it fades out while
 * widening in x and z until invisible.
 */
using System;
using UnityEngine;

[Serializable]
public class ActiveTouchScreen : MonoBehaviour
{
	public virtual void Start()
	{
		this.trans = base.transform;
		// Detaching from the parent stops parent movement from shifting the world position set by
		// SetActive.
		this.trans.parent = null;
	}

	public virtual void SetActive(Vector3 pos)
	{
		Color color = this.mat.color;
		color.a = 1f;
		this.mat.color = color;
		this.trans.position = pos;
		this.trans.localScale = Vector3.one;
	}

	public virtual void Update()
	{
		if (this.mat.color.a > 0f)
		{
			// Alpha drops 4 per second, so a fade from 1 lasts about 0.25 s, while x and z each
			// grow from 1 to about 3.5.
			float a = this.mat.color.a - Time.deltaTime * 4f;
			Color color = this.mat.color;
			color.a = a;
			this.mat.color = color;
			float x = this.trans.localScale.x + Time.deltaTime * 10f;
			Vector3 localScale = this.trans.localScale;
			localScale.x = x;
			this.trans.localScale = localScale;
			float z = this.trans.localScale.z + Time.deltaTime * 10f;
			Vector3 localScale2 = this.trans.localScale;
			localScale2.z = z;
			this.trans.localScale = localScale2;
		}
	}

	public virtual void Main()
	{
	}

	public Material mat;

	private Transform trans;
}
