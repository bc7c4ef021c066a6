/*
 * Sets local y between min and max from camera size, after every Start call has run.
 */
using System.Collections;
using UnityEngine;

public class Lerpos : MonoBehaviour
{
	public float min;

	public float max;

	private void Start()
	{
		StartCoroutine(LateStart());
	}

	private void Update()
	{
	}

	private IEnumerator LateStart()
	{
		yield return new WaitForEndOfFrame();
		// Lerp clamps t to 0..1, so size 5.15 gives 0.5, the midpoint.
		base.transform.localPosition = new Vector3(0f, Mathf.Lerp(min, max, (Camera.main.orthographicSize - 4.65f) * 1f), 0f);
	}
}
