/*
 * Runs a timed scale animation each time the object is enabled: half a second growing toward 72 by
 * 80, 29.5 seconds pulsing, then half a second shrinking toward zero before the object is
 * destroyed. The three coroutines chain into each other and set flags that Update reads each frame
 * to choose the motion.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StopTimeEffect : MonoBehaviour
{
	private bool scaleUp;
	private bool scaleDown;
	private bool pingPong;

	public StopTimeEffect ()
	{
	}

	public virtual void OnEnable ()
	{
		StartCoroutine (ScaleUp ());
	}
	
	public virtual void Update ()
	{
		if (scaleUp) {
			Vector3 scale = this.transform.localScale;
			// Lerping by deltaTime times 5 closes a fraction of the remaining gap each frame, so
			// the scale nears the target without exactly reaching it in half a second.
			scale.x = Mathf.Lerp (scale.x, 72, Time.deltaTime * 5);
			scale.y = Mathf.Lerp (scale.y, 80, Time.deltaTime * 5);
			this.transform.localScale = scale;
		}
		if (scaleDown) {
			Vector3 scale = this.transform.localScale;
			scale.x = Mathf.Lerp (scale.x, 0, Time.deltaTime * 5);
			scale.y = Mathf.Lerp (scale.y, 0, Time.deltaTime * 5);
			this.transform.localScale = scale;
		}
		if (pingPong) {
			Vector3 scale = this.transform.localScale;
			// PingPong swings x between 72 and 90 and y between 80 and 100, moving 10 units per
			// second.
			scale.x = 72 + Mathf.PingPong (Time.time * 10, 18);
			scale.y = 80 + Mathf.PingPong (Time.time * 10, 20);
			this.transform.localScale = scale;
		}
	}
	
	public virtual IEnumerator ScaleUp ()
	{
		scaleUp = true;
		yield return new WaitForSeconds (0.5f);
		scaleUp = false;
		StartCoroutine (PingPong ());
	}

	public virtual IEnumerator ScaleDown ()
	{
		scaleDown = true;
		yield return new WaitForSeconds (0.5f);
		scaleDown = false;
		Destroy (this.gameObject);
	}

	public virtual IEnumerator PingPong ()
	{
		pingPong = true;
		yield return new WaitForSeconds (29.5f);
		pingPong = false;
		StartCoroutine (ScaleDown ());
	}
}
