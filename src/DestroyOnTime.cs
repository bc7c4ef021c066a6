/*
 * Destroys its game object once accumulated frame time reaches time seconds.
 */
using UnityEngine;

public class DestroyOnTime : MonoBehaviour
{
	public float time;

	private float timer;

	private void Start()
	{
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (time <= timer)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
